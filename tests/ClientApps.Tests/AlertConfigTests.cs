/*
 * Exercises the AlertConfig settings models and RangeFeatureViewModel only through their public
 * members. Each test builds its model in memory and asserts on the values it reports. The output
 * warning fact walks one IHCOutputWarningModel through AcceptChanges, edits of On and Off, and
 * CancelChanges, so its steps only make sense in that order. The HMW theories give HMWModel three
 * two-value bands and check the defaults and repeat values drawn from them. The range feature
 * theory builds its view model before changing the model's range, and the last theory subscribes
 * to PropertyChanged before a warning is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlertConfig.Stages.SetValues.Models;
using AlertConfig.Stages.SetValues.ViewModels;
using SOLSANEX.SharedModels.AppSettings;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// The rules of AlertConfigTool's settings models, through the tool's own assembly. (The
    /// stage's load and burn cannot run under Mono: they set the cursor and show images through WPF.)
    /// </summary>
    public class AlertConfigTests
    {
        [Fact]
        public void OutputWarningIsPatternedWhileOnOrOffIsSetAndCancelRestoresItsValues()
        {
            // The three constructor numbers come back after each signal name in ToString, in the
            // order given, which is how the expected text is built.
            var warning = new IHCOutputWarningModel(2200, 500, 300) { SelectedWarning = new IHCOutputWarning { Warning = "FCW", Signals = new[] { "A", "B" } } };

            // 2200, the warning's own number, is not one of the round steps, yet it sits in
            // Durations between 2000 and 2500, so the list is expected to take in the current
            // value.
            Assert.Equal(new double[] { 0, 1000, 1500, 2000, 2200, 2500, 3000, 3500, 4000 }, warning.Durations.Select(x => x.Value));
            Assert.Equal(("Patterned", true), (warning.Type, warning.IsValid));
            Assert.Equal("{A,2200,500,300},{B,2200,500,300}", warning.ToString());
            // 1234 is not in Durations, and assigning a value outside that list is expected to
            // throw.
            Assert.Throws<InvalidOperationException>(() => warning.Duration = 1234);

            // AcceptChanges marks the state that CancelChanges has to bring back further down.
            warning.AcceptChanges();
            warning.On = 0;
            warning.Off = 0;
            // With On and Off at 0, the Type reads Continuous and even the duration of 2200 prints
            // as 0, so all three numbers show as zero while the warning is continuous.
            Assert.Equal(("Continuous", "{A,0,0,0},{B,0,0,0}"), (warning.Type, warning.ToString()));
            warning.Type = "Patterned";
            // Forcing Patterned back while On and Off are still 0 is expected to leave the warning
            // invalid.
            Assert.False(warning.IsValid);

            warning.CancelChanges();
            // Cancel restores both the Type and all three numbers to what AcceptChanges saw, not
            // only the fields edited after it.
            Assert.Equal(("Patterned", "{A,2200,500,300},{B,2200,500,300}"), (warning.Type, warning.ToString()));
        }

        [Theory]
        [InlineData(0.5, null, null, new[] { 0.5, 0.7, 1.4 })]
        [InlineData(null, null, null, new[] { 0.6, 1.2, 1.4 })]
        [InlineData(null, 1.0, 2.0, new[] { 0.6, 1.0, 2.0 })]
        public void HmwDefaultsFallBackToTheirBandsEnds(double? near, double? med, double? far, double[] expected)
        {
            var hmw = new HMWModel { ValidValuesNear = new List<double> { 0.3, 0.6 }, ValidValuesMed = new List<double> { 0.7, 1.2 }, ValidValuesFar = new List<double> { 1.4, 2.0 },
                                     NearDefaultValue = near, MedDefaultValue = med, FarDefaultValue = far };

            // Each null default falls back to a value from its own list: 0.6 is the near list's
            // second value and 1.4 the far list's first. Rows one and two differ only in the near
            // default, yet the medium result moves from 0.7 to 1.2, so the medium fallback depends
            // on whether the near default is set.
            Assert.Equal(expected, hmw.GetDefaultValues());
        }

        [Theory]
        [InlineData(1.2, new[] { 0.3, 0.6, 0.7, 0.9 })]
        [InlineData(0.7, new[] { 0.3, 0.6, 0.7 })]
        [InlineData(null, new[] { 0.3, 0.6, 0.7, 0.9, 1.2 })]
        public void HmwRepeatValuesRunFromTheRepeatLowerEndToTheSelectionCappedByItsHigherEnd(double? selected, double[] expected)
        {
            var hmw = new HMWModel { TicksList = new List<double> { 0.3, 0.6, 0.7, 0.9, 1.2, 1.4, 2.0 }, LowerValue = 0.6, HigherValue = 1.4 };
            var rep = new HMWModel { LowerValue = 0.3, HigherValue = 1.0 };

            // The values start at 0.3, which is rep's LowerValue and lies below hmw's own
            // LowerValue of 0.6. With 1.2 selected they stop at 0.9, the last tick not above rep's
            // HigherValue of 1.0. With 0.7 selected they stop at 0.7, and with nothing selected
            // they run on to 1.2, the band's last value, past 1.0.
            Assert.Equal(expected, rep.GetRepValues(hmw, new List<double> { 0.7, 0.9, 1.2 }, selected));
            // A band with no value inside the main range offers no repeat values.
            Assert.Empty(rep.GetRepValues(hmw, new List<double> { 2.0 }, selected));
        }

        [Theory]
        [InlineData(0.0, 4.0, null, 5.0, "Off,1,2,3,4", 4.0)]
        [InlineData(2.0, 5.0, null, 1.0, "2,3,4,5", 2.0)]
        [InlineData(1.0, 5.0, 3.0, null, "3,4,5", 3.0)]
        public void RangeFeatureOffersTheTicksInItsRangeAndKeepsTheSelectionInside(double lower, double higher, double? minSelected, double? selected, string values, double expected)
        {
            // Only tick 0 has a text, Off; the other ticks are expected to show as their number.
            var model = new FeatureModel { TicksList = new List<double> { 0, 1, 2, 3, 4, 5 }, TicksText = new Dictionary<double, string> { { 0, "Off" } },
                                           HigherValue = 5, MinSelectedValue = minSelected, SelectedValue = selected };
            // The view model is made while the range is still 0 to 5, so the later assignments to
            // the model have to reach it for the asserts to pass.
            var viewModel = new RangeFeatureViewModel(model);

            // The view model follows the range as it changes.
            model.LowerValue = lower;
            model.HigherValue = higher;

            // The offered values are the ticks from LowerValue to HigherValue. In the third row, a
            // MinSelectedValue of 3 starts them at 3 even though LowerValue is 1.
            Assert.Equal(values, string.Join(",", viewModel.Values.Select(x => x.Text)));
            // A selection outside the offered values is moved inside: 5 drops to 4 when
            // HigherValue falls to 4, 1 rises to 2 when LowerValue rises to 2, and no selection
            // becomes 3, the first offered value.
            Assert.Equal(expected, model.SelectedValue);
        }

        [Theory]
        [InlineData(null, 2, "A,B,C", true)]
        [InlineData("A", 2, "B", true)]
        [InlineData("A", 1, "B", false)]
        [InlineData("C", 2, "", false)]
        public void OutputWarningsAvailableAreTheUnusedOfTheFirstsKindUpToTheMaximum(string first, int max, string available, bool canAdd)
        {
            // Only C is stand-alone, which splits the supported warnings into two kinds.
            var supported = new List<IHCOutputWarning> { new IHCOutputWarning { Warning = "A" }, new IHCOutputWarning { Warning = "B" }, new IHCOutputWarning { Warning = "C", IsStandAlone = true } };
            var output = new IHCOutputModel { SupportedWarnings = supported, MaxNumberOfWarnings = max };
            var changes = new List<string>();
            // Subscribing before the Add below lets a CanAddWarning notification raised by adding
            // a warning land in changes.
            output.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            if (first != null)
                output.Warnings.Add(new IHCOutputWarningModel(0, 0, 0) { SelectedWarning = supported.Single(x => x.Warning == first) });

            // Traced by row: with nothing added, A,B,C are all available. With A used, only B
            // remains, since C is of the other kind. At a maximum of 1, B is still listed though
            // CanAddWarning is false. With stand-alone C used, nothing remains.
            Assert.Equal(available, string.Join(",", output.GetAvailableWarnings().Select(x => x.Warning)));
            Assert.Equal(canAdd, output.CanAddWarning);
            Assert.Equal(first != null, changes.Contains("CanAddWarning"));
        }
    }
}
