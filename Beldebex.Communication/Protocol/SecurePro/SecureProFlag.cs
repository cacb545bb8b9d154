using System;

namespace Beldebex.Communication.Protocol.SecurePro
{
    /// <summary>
    /// SecurePro控制标志。
    /// </summary>
    public enum SecureProFlag
    {
        /// <summary>
        /// 异常。
        /// </summary>
        Exception = 0x20,
        /// <summary>
        /// 密文。
        /// </summary>
        Ciphertext = 0x40,
        /// <summary>
        /// 响应。
        /// </summary>
        Repsonse = 0x80,
    }
}
