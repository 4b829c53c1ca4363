/*
 * Tests for the bitmap-to-gtnb encoder tool, run with xUnit. Each test gets its own empty temp
 * folder, and SaveImage writes test bitmaps there. The tests use reflection to read MainForm's
 * private controls and to call its private methods. They check the form's first state, the
 * encoder's output bytes and file naming, that shown pictures are released, the error checks, and
 * the text the result dialog shows.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using GTImageEncoderTool;
using Xunit;

namespace GTImageEncoderTool.Tests
{
    public class GTImageEncoderToolTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into its own fresh
        /// GUID-named folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public GTImageEncoderToolTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Deletes recursively, so output files and the blocking folder made in the encoder
            // test go too.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StartShowsEmptyFields()
        {
            using (MainForm form = new MainForm())
            {
                // Show raises the form's Load event, so any setup done there runs before the
                // labels are read.
                form.Show();

                Assert.Equal(string.Empty, Field<Label>(form, "lblImgName").Text);
                Assert.Equal(string.Empty, Field<Label>(form, "lblSizeWidth").Text);
                Assert.Equal(string.Empty, Field<Label>(form, "lblSizeHeight").Text);
                Assert.False(Field<Label>(form, "lblSizeWarning").Visible);
            }
        }

        [Fact]
        public void EncoderWritesFourBitsEachRowByRowAndNumbersTakenNames()
        {
            // Only the corner pixels matter: the first pixel is read from the start of the output
            // and the last from its end.
            string bmpPath = SaveImage("pict.bmp", 320, 240, PixelFormat.Format24bppRgb, ImageFormat.Bmp,
                Color.FromArgb(0x12, 0x34, 0x56), Color.FromArgb(0xAB, 0xCD, 0xEF));
            string gtnbPath;

            Assert.Equal(CommonDefine.eErrType.NoErr, new ImageEncoder().Encoder(bmpPath, out gtnbPath));

            Assert.Equal(Path.Combine(dir, "pict.gtnb"), gtnbPath);
            byte[] data = File.ReadAllBytes(gtnbPath);
            // Two bytes per pixel, with pixels written row by row.
            Assert.Equal(320 * 240 * 2, data.Length);
            // Each byte keeps only the high nibbles. 0x12,0x34,0x56 becomes 0x01 (red's 1) and
            // 0x35 (green's 3, blue's 5).
            Assert.Equal(new byte[] { 0x01, 0x35 }, new[] { data[0], data[1] });
            // The last pixel 0xAB,0xCD,0xEF gives 0x0A and 0xCE at the file's end.
            Assert.Equal(new byte[] { 0x0A, 0xCE }, new[] { data[data.Length - 2], data[data.Length - 1] });

            string secondPath;
            Assert.Equal(CommonDefine.eErrType.NoErr, new ImageEncoder().Encoder(bmpPath, out secondPath));

            // The name pict.gtnb is taken, so the second run adds a _1 suffix.
            Assert.Equal(Path.Combine(dir, "pict_1.gtnb"), secondPath);
            // The earlier file must be left untouched by the second run.
            Assert.Equal(data, File.ReadAllBytes(gtnbPath));
            Assert.Equal(data, File.ReadAllBytes(secondPath));

            // A folder named like the next candidate file stops the write, so the encoder must
            // report SystemErr and return an empty path.
            Directory.CreateDirectory(Path.Combine(dir, "pict_2.gtnb"));
            string failedPath;
            Assert.Equal(CommonDefine.eErrType.SystemErr, new ImageEncoder().Encoder(bmpPath, out failedPath));
            Assert.Equal(string.Empty, failedPath);
        }

        [Fact]
        public void ShownPictureIsReleasedWhenReplacedOrHidden()
        {
            string bmpPath = SaveImage("pict.bmp", 320, 240, PixelFormat.Format24bppRgb, ImageFormat.Bmp, Color.Red, Color.Red);
            using (MainForm form = new MainForm())
            {
                form.Show();
                MethodInfo show = typeof(MainForm).GetMethod("SetShowData", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo hide = typeof(MainForm).GetMethod("HideAllData", BindingFlags.Instance | BindingFlags.NonPublic);
                PictureBox preview = Field<PictureBox>(form, "pictPreview");

                show.Invoke(form, new object[] { bmpPath });
                Image first = preview.Image;
                show.Invoke(form, new object[] { bmpPath });
                Image second = preview.Image;

                Assert.Equal(320, second.Width);
                // GDI+ throws ArgumentException when a property of a disposed Image is read. This
                // shows the first picture was freed when it was replaced.
                Assert.Throws<ArgumentException>(() => first.Width);
                hide.Invoke(form, null);
                Assert.Null(preview.Image);
                // Hiding must clear the box and also dispose the picture it held.
                Assert.Throws<ArgumentException>(() => second.Width);
            }
        }

        [Fact]
        public void CheckErrorsTellsEachFault()
        {
            using (MainForm form = new MainForm())
            {
                MethodInfo check = typeof(MainForm).GetMethod("CheckErrors", BindingFlags.Instance | BindingFlags.NonPublic);
                // The call returns the boxed enum, so Assert.Equal compares it with the expected
                // value through object equality.
                Func<string, object> errorOf = path => check.Invoke(form, new object[] { path });

                Assert.Equal(CommonDefine.eErrType.NoFileErr, errorOf(Path.Combine(dir, "none.bmp")));
                // Each file breaks just one rule, and the right size and depth isolate the format
                // check here.
                Assert.Equal(CommonDefine.eErrType.NotBitmapErr,
                    errorOf(SaveImage("pict.png", 320, 240, PixelFormat.Format24bppRgb, ImageFormat.Png, Color.Red, Color.Red)));
                // A BMP at 320 by 240 but 32 bits per pixel fails only on bit depth.
                Assert.Equal(CommonDefine.eErrType.BitSizeErr,
                    errorOf(SaveImage("deep.bmp", 320, 240, PixelFormat.Format32bppArgb, ImageFormat.Bmp, Color.Red, Color.Red)));
                Assert.Equal(CommonDefine.eErrType.ImgSizeErr,
                    errorOf(SaveImage("small.bmp", 100, 50, PixelFormat.Format24bppRgb, ImageFormat.Bmp, Color.Red, Color.Red)));
                Assert.Equal(CommonDefine.eErrType.NoErr,
                    errorOf(SaveImage("good.bmp", 320, 240, PixelFormat.Format24bppRgb, ImageFormat.Bmp, Color.Red, Color.Red)));
            }
        }

        [Fact]
        public void CommonDialogReportsCompletionOrTheError()
        {
            string path = Path.Combine(dir, "pict.gtnb");
            using (CommonDialog dialog = new CommonDialog(CommonDefine.eErrType.NoErr, path))
            {
                Assert.Equal("Completed", dialog.Text);
                Assert.Equal(string.Empty, Field<Label>(dialog, "lblError").Text);
                Assert.Equal("File Name: pict.gtnb", Field<Label>(dialog, "lblName").Text);
                // The path label shows the containing folder, not the full file path.
                Assert.Equal("Path: " + dir, Field<Label>(dialog, "lblPath").Text);
            }

            var messages = new[]
            {
                Tuple.Create(CommonDefine.eErrType.ImgSizeErr, "Image Size must be 320 * 240."),
                Tuple.Create(CommonDefine.eErrType.BitSizeErr, "File type must be 24-bit Bitmap."),
                Tuple.Create(CommonDefine.eErrType.NotBitmapErr, "File type must be 24-bit Bitmap."),
                Tuple.Create(CommonDefine.eErrType.NoFileErr, "File does not exist."),
                Tuple.Create(CommonDefine.eErrType.SystemErr, "System Error"),
            };
            foreach (var message in messages)
            {
                using (CommonDialog dialog = new CommonDialog(message.Item1, path))
                {
                    Assert.Equal("Error", dialog.Text);
                    Assert.Equal(message.Item2, Field<Label>(dialog, "lblError").Text);
                }
            }
        }

        private static T Field<T>(Form form, string name)
        {
            // GetField with NonPublic finds only fields declared on the form's own type. A wrong
            // name returns null and so throws on GetValue.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private string SaveImage(string name, int width, int height, PixelFormat pixelFormat, ImageFormat format,
            Color first, Color last)
        {
            string path = Path.Combine(dir, name);
            using (Bitmap bmp = new Bitmap(width, height, pixelFormat))
            {
                // Only these two corner pixels are set. The tests read them back through the
                // encoder's first and last bytes.
                bmp.SetPixel(0, 0, first);
                bmp.SetPixel(width - 1, height - 1, last);
                bmp.Save(path, format);
            }
            return path;
        }
    }
}
