/*
 * Pairs a UnitType with the key used to look up its localized text; the static fields are shared
 * instances for the common units.
 */
using System;
using Beldebex.Machine;
using Beldebex.Language;
using GalaSoft.MvvmLight;

namespace Beldebex.Machine
{
    public class Unit
    {
        public static readonly Unit Hour = new Unit(UnitType.Hour);
        public static readonly Unit Minute = new Unit(UnitType.Minute);
        public static readonly Unit Second = new Unit(UnitType.Second);
        public static readonly Unit Percent = new Unit(UnitType.Percent);
        public static readonly Unit Voltage = new Unit(UnitType.Voltage);

        public UnitType Type { get; private set; }

        /// <summary>
        /// When the hook is null or returns null, the enum name is used; for example, Unit.Second
        /// gives "Second".
        /// </summary>
        public string LanguageKey { get { return GetLanguageKeyHook?.Invoke() ?? Type.ToString(); } }

        public Func<string> GetLanguageKeyHook;

        public Unit(UnitType type, Func<string> getLanguageKeyHook = null)
        {
            Type = type;
            GetLanguageKeyHook = getLanguageKeyHook;
        }
    }
}
