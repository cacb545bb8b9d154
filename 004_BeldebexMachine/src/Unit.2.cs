using System;

namespace Beldebex.Machine
{
    public class Unit
    {
        public static readonly Unit Hour = new Unit(UnitType.Hour);
        public static readonly Unit Minute = new Unit(UnitType.Minute);
        public static readonly Unit Second = new Unit(UnitType.Second);
        public static readonly Unit Percent = new Unit(UnitType.Percent);
        public static readonly Unit Voltage = new Unit(UnitType.Voltage);

        public Func<string> GetLanguageKeyHook;

        public UnitType Type { get; private set; }

        public string LanguageKey
        {
            // A hook that is set and returns non-null overrides the key. Otherwise the enum name
            // is used, so Unit.Percent yields "Percent".
            get { return GetLanguageKeyHook?.Invoke() ?? Type.ToString(); }
        }

        public Unit(UnitType type, Func<string> getLanguageKeyHook = null)
        {
            this.Type = type;
            this.GetLanguageKeyHook = getLanguageKeyHook;
        }
    }
}
