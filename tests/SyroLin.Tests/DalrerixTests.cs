/*
 * Exercises DALRERIX utilities. MsWord merges values into the MERGEFIELD fields of .docx files
 * built here with the Open XML SDK, then saves a .docx and a .pdf that the test reads back.
 * FwVersion.Parse is checked for ordering across version formats, FormUtils for storing and
 * restoring a form's bounds as a string, and ThumbPrint with ModeCheck for a refused key. Each
 * file-based test works in its own GUID-named temp folder and deletes it in finally, so runs never
 * collide. The Text and Mark helpers build the runs that both templates are made of.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DALRERIX.Utilities;
using DALRERIX.Word;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace SyroLin.Tests
{
    public class DalrerixTests
    {
        /// <summary>
        /// Preserve keeps the trailing space in "Customer: " and the leading one in " end" in the
        /// saved XML; the concatenated paragraph strings asserted later depend on them.
        /// </summary>
        private static Run Text(string text) => new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve });

        /// <summary>
        /// A run holding only a field character; a complex field needs Begin, the FieldCode run,
        /// Separate, the result runs and End, in that order, as the template lays them out.
        /// </summary>
        private static Run Mark(FieldCharValues type) => new Run(new FieldChar { FieldCharType = type });

        // A template holding a simple field (CustName) and two complex fields (lotNum, PreppedBy),
        // as Word writes them.
        private static string Template(string dir)
        {
            var path = Path.Combine(dir, "template.docx");
            // Disposing the package writes and closes the file before MsWord opens the same path.
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                // CustName's result run is bold, which the merge test later expects on the merged
                // value. PreppedBy's instruction has two spaces before the name, so its leftover
                // code is compared trimmed with that double space intact.
                doc.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(Text("Customer: "),
                        new SimpleField(new Run(new RunProperties(new Bold()), new Text("«CustName»"))) { Instruction = " MERGEFIELD CustName \\* MERGEFORMAT " }),
                    new Paragraph(Text("Lot: "), Mark(FieldCharValues.Begin), new Run(new FieldCode(" MERGEFIELD lotNum ")),
                        Mark(FieldCharValues.Separate), Text("«lotNum»"), Mark(FieldCharValues.End), Text(" end")),
                    new Paragraph(Mark(FieldCharValues.Begin), new Run(new FieldCode(" MERGEFIELD  PreppedBy ")),
                        Mark(FieldCharValues.Separate), Text("«PreppedBy»"), Mark(FieldCharValues.End))));
            }
            return path;
        }

        [Fact]
        public void MsWordMergesTemplateIntoDocxAndPdf()
        {
            // The finally deletes this folder recursively even when an assert fails.
            var dir = Path.Combine(Path.GetTempPath(), "dalrerix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var word = new MsWord(Template(dir));
                // Simple and complex fields are listed alike, in document order, with each name's
                // case as written.
                Assert.Equal(new[] { "CustName", "lotNum", "PreppedBy" }, word.MergeFields);

                word.SetProperties("Calibration Certificate MA1234", "J. Smith");
                // Lower-case "custname" still fills CustName, so the name lookup ignores case; the
                // int 4711 ends up as the text "4711".
                word.SetMergeField("custname", "ACME (Ltd)");
                word.SetMergeField("lotNum", 4711);
                var docx = Path.Combine(dir, "cert.docx");
                var pdf = Path.Combine(dir, "cert.pdf");
                // The same object is saved twice, and the target's extension decides the output:
                // .docx first, then .pdf.
                word.Save(docx);
                word.Save(pdf);
                word.Close();

                using (var doc = WordprocessingDocument.Open(docx, false))
                {
                    var body = doc.MainDocumentPart.Document.Body;
                    // Concatenating every Text descendant reads a paragraph as one string, even
                    // when its text is split across runs and field results.
                    var paragraphs = body.Elements<Paragraph>().Select(p => string.Concat(p.Descendants<Text>().Select(t => t.Text))).ToArray();
                    // Filled fields become plain text, while PreppedBy got no value and keeps its
                    // placeholder.
                    Assert.Equal(new[] { "Customer: ACME (Ltd)", "Lot: 4711 end", "«PreppedBy»" }, paragraphs);
                    // The merged value keeps the field result's format; the unfilled field stays a field.
                    Assert.NotNull(body.Descendants<Run>().Single(r => r.InnerText == "ACME (Ltd)").RunProperties?.Bold);
                    // CustName was the only simple field, and filling it left no field markup
                    // behind.
                    Assert.Empty(body.Descendants<SimpleField>());
                    Assert.Equal("MERGEFIELD  PreppedBy", body.Descendants<FieldCode>().Single().Text.Trim());
                    // SetProperties' two arguments land in the package's Title and Creator core
                    // properties.
                    Assert.Equal("Calibration Certificate MA1234", doc.PackageProperties.Title);
                    Assert.Equal("J. Smith", doc.PackageProperties.Creator);
                }
                // Reopening the merged file finds only the unfilled field, so the result can be
                // merged again for what remains.
                Assert.Equal(new[] { "PreppedBy" }, new MsWord(docx).MergeFields);

                // Code page 28591 is ISO-8859-1, which maps every byte to one char, so the binary
                // PDF can be searched as text.
                var pdfText = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(pdf));
                Assert.StartsWith("%PDF-", pdfText);
                // PDF string literals escape parentheses with a backslash, and Tj shows a string
                // on the page, so this proves the merged line was drawn as text.
                Assert.Contains("(Customer: ACME \\(Ltd\\)) Tj", pdfText);
                Assert.Contains("(Lot: 4711 end) Tj", pdfText);
                Assert.EndsWith("%%EOF\n", pdfText);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CustomMergesInsertEachValueOnce()
        {
            var dir = Path.Combine(Path.GetTempPath(), "dalrerix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var path = Path.Combine(dir, "notes.docx");
                using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
                    doc.AddMainDocumentPart().Document = new Document(new Body(
                        new Paragraph(Text("A: "), new SimpleField(new Run(new Text("«html:A»"))) { Instruction = " MERGEFIELD html:A " }),
                        new Paragraph(Text("B: "), new SimpleField(new Run(new Text("«html:B»"))) { Instruction = " MERGEFIELD html:B " })));
                var word = new MsWord(path);
                // Each HTML value should be merged as its text only, "one" and "two", once in its
                // own paragraph; a value inserted twice or into the other field would change these
                // paragraph strings.
                word.SetMergeFieldCustom("html:A", "<b>one</b>");
                word.SetMergeFieldCustom("html:B", "<i>two</i>");
                word.Save(path);

                using (var doc = WordprocessingDocument.Open(path, false))
                    Assert.Equal(new[] { "A: one", "B: two" }, doc.MainDocumentPart.Document.Body.Elements<Paragraph>()
                        .Select(p => string.Concat(p.Descendants<Text>().Select(t => t.Text))).ToArray());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FwVersionOrdersDetectorAndImageFormats()
        {
            // Parse returns null for bad input, which would make this throw, so Hex is used only
            // on valid strings.
            int Hex(string s) => FwVersion.Parse(s).VersionHex;

            // Image "V a.b.c" against old detector firmware "0.a.b.c".
            Assert.Equal(Hex("V 2.1.3"), Hex("0.2.1.3"));
            // Components compare as numbers rather than as text: patch 10 sorts above 9.
            Assert.True(Hex("V 2.1.10") > Hex("0.2.1.9"));
            Assert.True(Hex("V 2.1.3") < Hex("0.2.2.0"));
            // Image "Vx.y" against detector "x.y", and across the formats.
            Assert.Equal(Hex("V1.2"), Hex("1.2"));
            Assert.True(Hex("V1.3") > Hex("1.2"));
            Assert.True(Hex("V 2.0.0") > Hex("1.9"));
            // A one-part "V1" sorts below the three-part "1.0.1".
            Assert.True(Hex("V1") < Hex("1.0.1"));
            // Test station: hundredths after the "A".
            Assert.True(Hex("3.A.5") > Hex("3.A.25"));

            // Each is refused: null, empty, a bare prefix, non-digits, an empty component, four
            // parts not led by 0, five parts, a component over 255, a negative sign, and a
            // hundredths value of 100.
            foreach (var garbage in new[] { null, "", "V", "abc", "1.x", "V 2..3", "1.2.3.4", "0.1.2.3.4", "1.256", "-1.2", "3.A.100" })
                Assert.Null(FwVersion.Parse(garbage));
        }

        [Fact]
        public void FormGeometryRoundTripsAndIgnoresGarbage()
        {
            // Different bounds on the two forms make any restore visible.
            using (var saved = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(30, 40, 320, 240) })
            using (var restored = new Form { Bounds = new Rectangle(5, 6, 200, 100) })
            {
                var geometry = FormUtils.GeometryToString(saved);
                // Null, empty, a non-number or a zero size must each leave the target's bounds
                // untouched.
                foreach (var garbage in new[] { null, "", "1,2,x,4", "1,2,0,4" })
                {
                    FormUtils.GeometryFromString(garbage, restored);
                    Assert.Equal(new Rectangle(5, 6, 200, 100), restored.Bounds);
                }
                // A valid string sets the bounds and switches StartPosition to Manual, so the form
                // opens where it was saved.
                FormUtils.GeometryFromString(geometry, restored);
                Assert.Equal(new Rectangle(30, 40, 320, 240), restored.Bounds);
                Assert.Equal(FormStartPosition.Manual, restored.StartPosition);
                // With MinimumSize above the saved size, restoring gives 410x550 while the
                // location 30,40 is kept.
                restored.MinimumSize = new Size(410, 550);
                FormUtils.GeometryFromString(geometry, restored);
                Assert.Equal(new Rectangle(30, 40, 410, 550), restored.Bounds);
            }
        }

        [Fact]
        public void LicenceKeyIsRefusedForThisPc()
        {
            var fingerPrint = new ThumbPrint().FingerPrintByteArray();
            // Two separate instances must yield the same bytes, so the fingerprint is stable on
            // this PC.
            Assert.Equal(fingerPrint, new ThumbPrint().FingerPrintByteArray());

            // A made-up 32-byte key; the test takes a first result byte of 0 to mean the key is
            // refused for this fingerprint.
            var key = Enumerable.Range(0, 32).Select(i => (byte)(i * 7)).ToArray();
            Assert.Equal(0, ModeCheck.ModeRetrieveConfig(key, fingerPrint)[0]);
        }
    }
}
