/*
 * Holds a setting whose value is a byte array. A read stores the response data directly, equality
 * is checked element by element, and the text form joins each byte's string with commas.
 */
namespace Beldebex.Machine.Settings;

using Beldebex.Machine.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldebex.Extention.Classes;

public class BytesSetting : Setting
{
    public BytesSetting(ITool tool, string[] names, Dictionary<int[], string[]> rangeToSetings = null)
        : base(tool, names, rangeToSetings)
    {
        ReadDone = response =>
        {
            Value = response.ReadResp.Data;
        };
    }

    protected override bool CompareValue(object value)
    {
        return EnumerableEx.SequenceEqual(Value as byte[], value as byte[]);
    }

    public override string ToString()
    {
        if (Value == null)
            return NullValueString;

        var sb = new StringBuilder();
        foreach (byte b in (byte[])Value)
        {
            sb.Append(GetString((int)b) + ",");
        }
        // TrimEnd drops the comma left after the last byte, so two bytes give two strings with one
        // comma between them.
        return sb.ToString().TrimEnd(',');
    }
}
