/*
 * Builds the fixed lists of allowed values and their display texts, all filled once in the
 * constructor. The properties are get-only, but the lists stay mutable, and the Tuple lists ending
 * in 1 and HighHeatModes are public fields. Several values come in two forms: a plain list of
 * numbers or strings, and a Tuple list pairing the stored value (Item1) with its display text
 * (Item2). In the tuple form a "Close" entry carries the value 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldebex.Extention
{
    public class ConstValues
    {
        public List<int> Temperatures { get; } = new List<int>();

        public List<int> AirLevels { get; } = new List<int>();

        public List<int> WorkTimes { get; } = new List<int>();

        public List<int> CompensateTemperatures { get; } = new List<int>();

        public List<string> Delays { get; } = new List<string>();

        public List<string> AlarmTemperatures { get; } = new List<string>();

        public List<string> SaveParameters { get; } = new List<string>();

        /// <summary>
        /// 离子空气流量
        /// </summary>
        public List<int> IonizerAirLevels { get; } = new List<int>();

        /// <summary>
        /// 离子报警偏移
        /// </summary>
        public List<int> IonAlarmOffset { get; } = new List<int>();

        /// <summary>
        /// 清洁周期
        /// </summary>
        public List<int> CleanPeiods { get; } = new List<int>();

        /// <summary>
        /// 工作模式
        /// </summary>
        public List<Tuple<object, string>> WorkModes { get; } = new List<Tuple<object, string>>();

        /// <summary>
        /// 传感器模式
        /// </summary>
        public List<Tuple<object, string>> SensorModes { get; } = new List<Tuple<object, string>>();

        /// <summary>
        /// 功率
        /// </summary>
        public List<Tuple<object, string>> Powers { get; } = new List<Tuple<object, string>>();

        /// <summary>
        /// 上升速率
        /// </summary>
        public List<Tuple<object, string>> RiseRates { get; } = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> WorkTimeTuple { get; } = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> Temperatures1 = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> CompensateTemperatures1 = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> Delays1 = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> AlarmTemperatures1 = new List<Tuple<object, string>>();

        public List<Tuple<object, string>> HighHeatModes = new List<Tuple<object, string>>();

        /// <summary>
        /// Entries added with Insert(0, …) land in front of the generated run, so index 0 holds the
        /// special value (80, 1 or "Close") in those lists.
        /// </summary>
        public ConstValues()
        {
            // Range(100, 917) plus 5 gives 105 to 1021. Then 80 is put first and 1022 is appended.
            Enumerable.ToList<int>(Enumerable.Range(100, 917)).ForEach(delegate (int i)
            {
                int item = i + 5;
                Temperatures.Add(item);
                Temperatures1.Add(new Tuple<object, string>(item, item.ToString()));
            });
            // Both temperature lists end with 919 entries: 917 generated, plus 80 in front and
            // 1022 at the end.
            Temperatures.Insert(0, 80);
            Temperatures.Add(1022);
            Temperatures1.Insert(0, new Tuple<object, string>(80, 80.ToString()));
            Temperatures1.Add(new Tuple<object, string>(1022, 1022.ToString()));
            // Runs i from 0 to 99. AirLevels gets 0, 10 … 990 (100 entries). Powers gets the same
            // steps only while i * 5 <= 100, that is i up to 20, so 0 to 200 in 21 entries.
            Enumerable.ToList(Enumerable.Range(0, 100)).ForEach(delegate (int i)
            {
                int airLevel = i * 10;
                int halfAirLevel = i * 5;
                AirLevels.Add(airLevel);
                if (halfAirLevel <= 100)
                {
                    Powers.Add(new Tuple<object, string>(airLevel, airLevel.ToString()));
                }
                // RiseRates is 0 ("Close") and then 1 to 36. WorkTimeTuple is 0 ("Close") and then 1
                // to 50.
                if (i <= 50)
                {
                    if (i == 0)
                    {
                        RiseRates.Add(new Tuple<object, string>(i, "Close"));
                        WorkTimeTuple.Add(new Tuple<object, string>(i, "Close"));
                    }
                    else if (i <= 36)
                    {
                        // The text is i / 10 formatted with the current culture, so i = 15 shows
                        // 1.5 (0.1 to 3.6 in all), while Item1 stays the integer 15.
                        RiseRates.Add(new Tuple<object, string>(i, (i / 10.0).ToString()));
                    }
                    if (i != 0)
                    {
                        WorkTimeTuple.Add(new Tuple<object, string>(i, i.ToString()));
                    }
                }
            });
            // WorkTimes runs 50 to 949: Range(0, 900) shifted by 50.
            WorkTimes.AddRange(Enumerable.ToList(Enumerable.Range(0, 900)).Select(delegate (int i)
            {
                return i + 50;
            }));
            // -90 to 90, as the tuple list below.
            CompensateTemperatures.AddRange(Enumerable.Range(-90, 181));
            // CompensateTemperatures1 pairs each of the 181 values with its own text.
            CompensateTemperatures1.AddRange(Enumerable.ToList(Enumerable.Range(-90, 181)).Select(delegate (int i)
            {
                return new Tuple<object, string>(i, i.ToString());
            }));
            // Delays and Delays1 both hold Close, then 1 to 60, 61 entries each; only the tuple
            // form gives Close a value, 0.
            Delays.AddRange(Enumerable.ToList(Enumerable.Range(1, 60)).Select(delegate (int i)
            {
                return i.ToString();
            }));
            Delays.Insert(0, "Close");
            Delays1.AddRange(from r in Enumerable.Range(1, 60)
                             select new Tuple<object, string>(r, r.ToString()));
            Delays1.Insert(0, new Tuple<object, string>(0, "Close"));
            // Range(20, 151) plus 5 gives 25 to 175. Then 176 is appended and "Close" (value 0 in
            // the tuple form) is put first.
            AlarmTemperatures.AddRange(Enumerable.Range(20, 151).Select((int i) => (i + 5).ToString()));
            AlarmTemperatures.Add(176.ToString());
            AlarmTemperatures.Insert(0, "Close");
            AlarmTemperatures1.AddRange(Enumerable.Range(20, 151).Select((int i) => new Tuple<object, string>(i + 5, (i + 5).ToString())));
            AlarmTemperatures1.Add(new Tuple<object, string>(176, 176.ToString()));
            AlarmTemperatures1.Insert(0, new Tuple<object, string>(0, "Close"));
            // HighHeatModes holds two values: 0, and 255 << 8, which is 65280 (0xFF00).
            HighHeatModes.Add(new Tuple<object, string>(0, "NormalMode"));
            HighHeatModes.Add(new Tuple<object, string>(255 << 8, "HighHeatMode"));
            SaveParameters.Add("PresetValue");
            SaveParameters.Add("FunctionSettingValue");
            // IonizerAirLevels is 1 to 5; IonAlarmOffset below, Range(15, 36), is 15 to 50.
            Enumerable.ToList(Enumerable.Range(1, 5)).ForEach(delegate (int i)
            {
                IonizerAirLevels.Add(i);
            });
            Enumerable.ToList(Enumerable.Range(15, 36)).ForEach(delegate (int i)
            {
                IonAlarmOffset.Add(i);
            });
            // CleanPeiods is 5, 10 … 995 from Range(1, 199) times 5; then 1 goes first and 999
            // last, 201 entries in all.
            Enumerable.ToList(Enumerable.Range(1, 199)).ForEach(delegate (int i)
            {
                CleanPeiods.Add(i * 5);
            });
            CleanPeiods.Insert(0, 1);
            CleanPeiods.Add(999);
            // WorkModes uses keys 0 to 2 and SensorModes keys 0 and 1, with the texts exactly as
            // written.
            WorkModes.Add(new Tuple<object, string>(0, "Temperature"));
            WorkModes.Add(new Tuple<object, string>(1, "Power"));
            WorkModes.Add(new Tuple<object, string>(2, "Porilfe"));
            SensorModes.Add(new Tuple<object, string>(0, "Control"));
            SensorModes.Add(new Tuple<object, string>(1, "Protect"));
        }
    }
}
