/*
 * Rebuilds the preset lists of ConstValues from ranges and compares them element by element,
 * together with the tuple lists' keys and labels. A change to a range's start, its length or an
 * extra end value fails here.
 */
using System.Linq;
using Beldebex.Extention;
using Xunit;

namespace Beldebex.Tests.Beldebex
{
    public class ConstValuesTests
    {
        [Fact]
        public void Lists_hold_the_presets_their_comments_give()
        {
            var c = new ConstValues();
            // Range(105, 917) covers 105 to 1021, so the list is 80, then 105..1021, then 1022.
            Assert.Equal(new[] { 80 }.Concat(Enumerable.Range(105, 917)).Concat(new[] { 1022 }), c.Temperatures);
            // Tuple keys are compared as boxed objects, so an Item1 holding another numeric type,
            // such as a long, would not equal the boxed int.
            Assert.Equal(c.Temperatures.Cast<object>(), c.Temperatures1.Select(t => t.Item1));
            Assert.Equal(Enumerable.Range(0, 100).Select(i => i * 10), c.AirLevels);
            Assert.Equal(Enumerable.Range(0, 21).Select(i => (object)(i * 10)), c.Powers.Select(t => t.Item1));
            // Rise rates are Close, then 0.1 to 3.6 in steps of 0.1, formatted by double.ToString
            // in the current culture.
            Assert.Equal(new[] { "Close" }.Concat(Enumerable.Range(1, 36).Select(i => (i / 10.0).ToString())), c.RiseRates.Select(t => t.Item2));
            Assert.Equal(new[] { "Close" }.Concat(Enumerable.Range(1, 50).Select(i => i.ToString())), c.WorkTimeTuple.Select(t => t.Item2));
            // Key 0 pairs with the label Close, and keys 1 to 50 pair with their own numbers.
            Assert.Equal(Enumerable.Range(0, 51).Cast<object>(), c.WorkTimeTuple.Select(t => t.Item1));
            Assert.Equal(Enumerable.Range(50, 900), c.WorkTimes);
            Assert.Equal(Enumerable.Range(-90, 181).Cast<object>(), c.CompensateTemperatures1.Select(t => t.Item1));
            Assert.Equal(c.CompensateTemperatures.Cast<object>(), c.CompensateTemperatures1.Select(t => t.Item1));
            Assert.Equal(new[] { "Close" }.Concat(Enumerable.Range(1, 60).Select(i => i.ToString())), c.Delays);
            Assert.Equal(c.Delays, c.Delays1.Select(t => t.Item2));
            Assert.Equal(Enumerable.Range(0, 61).Cast<object>(), c.Delays1.Select(t => t.Item1));
            // Close, then 25 to 175, then 176 added separately.
            Assert.Equal(new[] { "Close" }.Concat(Enumerable.Range(25, 151).Select(i => i.ToString())).Concat(new[] { "176" }), c.AlarmTemperatures);
            Assert.Equal(c.AlarmTemperatures, c.AlarmTemperatures1.Select(t => t.Item2));
            Assert.Equal(new object[] { 0, 0xFF00 }, c.HighHeatModes.Select(t => t.Item1));
            Assert.Equal(new[] { "PresetValue", "FunctionSettingValue" }, c.SaveParameters);
            Assert.Equal(Enumerable.Range(1, 5), c.IonizerAirLevels);
            Assert.Equal(Enumerable.Range(15, 36), c.IonAlarmOffset);
            // 1, then 5 to 995 in steps of 5, then 999.
            Assert.Equal(new[] { 1 }.Concat(Enumerable.Range(1, 199).Select(i => i * 5)).Concat(new[] { 999 }), c.CleanPeiods);
            Assert.Equal(new[] { "Temperature", "Power", "Porilfe" }, c.WorkModes.Select(t => t.Item2));
            Assert.Equal(new[] { "Control", "Protect" }, c.SensorModes.Select(t => t.Item2));
        }
    }
}
