/*
 * Exercises the main window by driving SyroLinForm's private handlers and fields through the
 * reflection helpers in Ui, then checking controls and the `_detector` they set. Each test shows a
 * real form and disposes it in a `finally`. The round-trip test saves a configuration with
 * ConfigFile.Save after UiToCfg, then opens it in a fresh form by calling ProductSelect, replacing
 * `_detector` and calling UiFromCfg. It then compares control snapshots taken before and after.
 * The settings test closes one form, reloads the settings and checks a second form, resetting the
 * settings afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DALRERIX.Config.Interfaces;
using DALRERIX.Config.Utils;
using Xunit;
using static SyroLin.Tests.Ui;
using Ids = IrCom.Commands.Response.IdentifyResponse.Ids;

namespace SyroLin.Tests
{
    /// <summary>
    /// The main window's own jobs: switching product, saving and opening a .cfg file, and keeping
    /// the window geometry and open sections across a restart. Needs a display (Xvfb).
    /// </summary>
    public class SyroLinFormTests
    {
        // Every value a user can set, by control name.
        static Dictionary<string, string> Snapshot(Control root)
        {
            var values = new Dictionary<string, string>();
            // Only direct children are read here; the recursion below reaches controls nested in
            // panels. A nested control with the same name overwrites an earlier entry.
            foreach (Control c in root.Controls)
            {
                switch (c)
                {
                    case NumericUpDown n: values[c.Name] = n.Value.ToString(); break;
                    case CheckBox b: values[c.Name] = b.Checked.ToString(); break;
                    case ComboBox box: values[c.Name] = box.SelectedIndex.ToString(); break;
                    case TextBox t: values[c.Name] = t.Text; break;
                    // This one picker is left out of the snapshot, so it never takes part in the
                    // round-trip comparison.
                    case DateTimePicker d when c.Name != "dateTimePickeRepKillDate":
                        // Stores the checked state and the value to the second, so a change in
                        // either shows up as a difference.
                        values[c.Name] = d.Checked + " " + d.Value.ToString("yyyy-MM-dd HH:mm:ss"); break;
                }
                foreach (var kv in Snapshot(c)) values[kv.Key] = kv.Value;
            }
            return values;
        }

        [Theory]
        [InlineData("ProductClickSgc", Ids.SingleGasClip, "advPanelSgc", "advPanelMgc")]
        [InlineData("ProductClickMgc", Ids.MultiGasClip, "advPanelMgc", "lifeRemainPanel")]
        [InlineData("ProductClickMgcPump", Ids.MultiGasClipPump, "pumpTestCheckBox", "offLock")]
        [InlineData("ProductClickMgcDisposable", Ids.MultiGasClipSimple, "lifeRemainPanel", "pumpTestCheckBox")]
        public void ProductSwitchGivesItsDetectorAndPanels(string handler, Ids id, string shown, string hidden)
        {
            var form = ShowForm();
            try
            {
                // start from another product so the switch replaces the configuration
                Call(form, "ProductSelect", id == Ids.MultiGasClip ? Ids.SingleGasClip : Ids.MultiGasClip);
                Call(form, handler, form, EventArgs.Empty);
                var detector = Field<IDetector>(form, "_detector");
                // Both sides are cast to uint so the assertion compares plain numbers, whatever
                // type DetectorId is declared with.
                Assert.Equal((uint)id, (uint)detector.DetectorId);
                Assert.True(Field<Control>(form, shown).Visible);
                Assert.False(Field<Control>(form, hidden).Visible);
                // The sensor-type box is expected only for the single gas clip, and basicCo only
                // for the other products.
                Assert.Equal(id == Ids.SingleGasClip, Field<Control>(form, "sgcSensorType").Visible);
                Assert.Equal(id != Ids.SingleGasClip, Field<Control>(form, "basicCo").Visible);
            }
            finally { form.Dispose(); }
        }

        [Theory]
        [InlineData(Ids.SingleGasClip)]
        [InlineData(Ids.MultiGasClip)]
        [InlineData(Ids.MultiGasClipPump)]
        [InlineData(Ids.MultiGasClipSimple)]
        public void SavedConfigurationOpensWithTheSameValues(Ids id)
        {
            var form = ShowForm();
            // The product is part of the name, so each theory case writes its own file.
            string file = Path.Combine(Path.GetTempPath(), "syrolin-test-" + id + ".cfg");
            try
            {
                Call(form, "ProductSelect", id);
                if (id == Ids.SingleGasClip)
                    Field<ComboBox>(form, "sgcSensorType").SelectedIndex = 1;    // CO, with its defaults
                Field<TextBox>(form, "serialNumber").Text = "AB12345678";
                Field<TextBox>(form, "fwVersion").Text = id == Ids.SingleGasClip ? "2.3" : "1.2.3";
                Field<NumericUpDown>(form, "highAlarmH2s").Value = 23.4m;
                Field<NumericUpDown>(form, "calIntervalH2s").Value = 90;
                if (id == Ids.SingleGasClip)
                {
                    Field<NumericUpDown>(form, "lowAlarmH2s").Value = 35;
                    Field<ComboBox>(form, "sensorDisplay").SelectedIndex = 2;
                    Field<CheckBox>(form, "sgcHideBumpLed").Checked = true;
                    Field<TextBox>(form, "userMsg").Text = "HELLO";
                }
                else
                {
                    Field<NumericUpDown>(form, "lowAlarmCo").Value = 30;
                    Field<NumericUpDown>(form, "crossSensO2Lel").Value = -1.5m;
                    Field<CheckBox>(form, "latching").Checked = true;
                    Field<CheckBox>(form, "enabledO2").Checked = false;
                    Field<CheckBox>(form, "quietCheckBox").Checked = true;
                    Field<ComboBox>(form, "twaMethod").SelectedIndex = 1;
                    Field<ComboBox>(form, "languageComboBox").SelectedIndex = 1;
                    Field<TextBox>(form, "userMsg").Text = "FIRST LINE" + Environment.NewLine + "SECOND";
                }
                var pump = Field<TextBox>(form, "pump");
                if (id == Ids.MultiGasClipPump)
                    pump.Text = " -9" + pump.Text.Substring(3);     // a negative first offset

                // what SaveToolStripMenuItemClick does after its dialog
                Call(form, "UiToCfg");
                Assert.True(ConfigFile.Save(Field<IDetector>(form, "_detector"), file));
                // Taken after saving and before disposal, so it records exactly what went into the
                // file.
                var saved = Snapshot(form);

                form.Dispose();

                // what OpenToolStripMenuItemClick does after its dialog, in a new window
                form = ShowForm();
                IDetector opened = ConfigFile.Parse(file);
                // ProductSelect runs first because switching product sets `_detector`; the parsed
                // detector then replaces it before UiFromCfg fills the controls.
                Call(form, "ProductSelect", (Ids)opened.DetectorId);
                SetField(form, "_detector", opened);
                Call(form, "UiFromCfg");

                var reopened = Snapshot(form);
                // Only keys from the saved snapshot are checked. A control missing from the new
                // form makes the indexer throw, and each difference reads "name: saved /
                // reopened".
                var differ = saved.Keys.Where(k => saved[k] != reopened[k]).Select(k => k + ": " + saved[k] + " / " + reopened[k]);
                Assert.Empty(differ);
                // Checks that the fractional alarm value survives the round trip and is not only
                // equal between the two snapshots.
                Assert.Equal("23.4", reopened["highAlarmH2s"]);
            }
            finally
            {
                form.Dispose();
                // File.Delete does not throw when the file was never written.
                File.Delete(file);
            }
        }

        [Fact]
        public void SettingsSavedOnCloseAreRestoredOnStart()
        {
            var settings = Settings;
            try
            {
                var form = ShowForm();
                Call(form, "ProductClickMgcPump", form, EventArgs.Empty);
                form.Size = new Size(700, 560);
                form.Location = new Point(30, 40);
                // After this click the restarted window must show the basic section and hide the
                // advanced one.
                Call(form, "HeaderClick", Field<Control>(form, "advancedHeader"), EventArgs.Empty);
                // Close is used rather than Dispose because the restore check depends on what
                // happens on closing.
                form.Close();

                // Rereads the stored values so the new form sees what was persisted, not what is
                // still held in memory.
                settings.Reload();
                form = ShowForm();
                try
                {
                    Assert.Equal(new Size(700, 560), form.Size);
                    Assert.Equal(new Point(30, 40), form.Location);
                    Assert.True(Field<Control>(form, "basicPanelControls").Visible);
                    Assert.False(Field<Control>(form, "advancedPanelControls").Visible);
                    Assert.Equal((uint)Ids.MultiGasClipPump, (uint)Field<IDetector>(form, "_detector").DetectorId);
                }
                finally { form.Dispose(); }
            }
            finally
            {
                // Returns the settings to their defaults so other tests start from the default
                // size, position and product.
                settings.Reset();
            }
        }
    }
}
