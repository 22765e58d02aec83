/*
 * Exercises the factory IR Commands window against the detector fixture. xUnit builds a new
 * instance for every test, so the constructor sets IRCOM_PORT, turns factory mode on and shows a
 * fresh window each time. Dispose closes that window and turns factory mode off again, so that
 * later tests in the collection see it off. One test sends a sensor status command and checks the
 * reply text and the order of the detector's logged steps. The other writes a file into detector
 * memory and reads it back into a second file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static SyroLin.Tests.Ui;

namespace SyroLin.Tests
{
    /// <summary>
    /// The IR Commands window (a factory tool) against the stand-in MGC: one command, and detector
    /// memory read to a file and written from a file. Needs a display (Xvfb).
    /// </summary>
    [Collection("Detector")]
    public class CommandsTests : IClassFixture<DetectorFixture>, IDisposable
    {
        private readonly DetectorFixture detector;
        private readonly Commands form;

        public CommandsTests(DetectorFixture detector)
        {
            this.detector = detector;
            Environment.SetEnvironmentVariable("IRCOM_PORT", detector.Port);
            Opt.FactoryMode = true;
            form = new Commands(new IrWorker());
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            Opt.FactoryMode = false;
        }

        [Fact]
        public void SensorStatusSelectsTheSensorAndShowsItsReading()
        {
            // The count of output lines before the command lets the check further down look only
            // at the lines this test produced.
            int before = detector.Output.Count;
            Field<ComboBox>(form, "commandComboBox").SelectedItem = Commands.IrCommands.SensorStatus;
            Field<NumericUpDown>(form, "sensorNumNumericUpDown").Value = 2;
            Call(form, "SendCommandButtonClick", form, EventArgs.Empty);
            Assert.Equal("SensorStatus", Field<Control>(form, "resultBar").Text);
            Assert.StartsWith("Reading:\t20.9" + Environment.NewLine + "ADC:\t209", Field<TextBox>(form, "IRCommandResponse").Text);
            // This waits up to three seconds for the last logged line to be "exit IR mode", so
            // that the session's lines are complete before they are searched.
            Assert.True(SpinWait.SpinUntil(() => detector.Output.Last().EndsWith("exit IR mode"), 3000));
            var lines = detector.Output.Skip(before).ToList();
            // Selecting sensor 2 must be logged before its status query.
            Assert.True(lines.FindIndex(l => l.EndsWith("52 select sensor 2")) < lines.FindIndex(l => l.EndsWith("22 sensor 2 status")));
        }

        [Fact]
        public void MemoryWrittenFromAFileReadsBackIntoAnother()
        {
            // Both temporary files are deleted in the finally block whatever the outcome.
            string written = Path.GetTempFileName(), read = Path.GetTempFileName();
            try
            {
                var data = new byte[300];
                // The fixed seed 7 makes the 300 bytes the same on every run, so a failure can be
                // repeated.
                new Random(7).NextBytes(data);
                File.WriteAllBytes(written, data.Concat(new byte[50]).ToArray());   // only Length bytes go
                Field<NumericUpDown>(form, "memAddressNumericUpDown").Value = 0x1000;
                // A length of 300 means the 50 zero bytes padded onto the end of the file are not
                // sent. The read-back below is also 300 bytes long, which is why it compares equal
                // to data alone.
                Field<NumericUpDown>(form, "memLengthNumericUpDown").Value = data.Length;
                Field<TextBox>(form, "fileTextBox").Text = written;
                Assert.Equal("Success!", Run(form, "WriteButtonClick"));

                Field<TextBox>(form, "fileTextBox").Text = read;
                // The handler is called directly rather than through Run, so that the button
                // states can be checked while the transfer is still going.
                Call(form, "ReadButtonClick", form, EventArgs.Empty);
                // while the transfer runs neither Read nor Write can start another
                Assert.False(Field<Button>(form, "readButton").Enabled || Field<Button>(form, "writeButton").Enabled);
                WaitFor(form);
                Assert.Equal("Success!", Field<Control>(form, "resultBar").Text);
                // Once the worker has finished, both buttons are enabled again.
                Assert.True(Field<Button>(form, "readButton").Enabled && Field<Button>(form, "writeButton").Enabled);
                Assert.Equal(data, File.ReadAllBytes(read));
            }
            finally
            {
                File.Delete(written);
                File.Delete(read);
            }
        }
    }
}
