/*
 * Converts a 24-bit bitmap into a packed file that uses two bytes per pixel. Encoder locks the
 * pixels and keeps the top four bits of each red, green and blue byte. It then passes the buffer
 * to WriteFile, which picks an unused name through GetNewImgFileName and writes the file beside
 * the source image. The return value tells whether writing succeeded, and the written path comes
 * back through the out parameter.
 */
using System.Drawing;
using System.IO;

namespace GTImageEncoderTool
{
    internal class ImageEncoder
    {
        private const byte A_VALUE = 0;
        /// <summary>
        /// This keeps green's high nibble in place in the upper half of the second output byte.
        /// </summary>
        private const byte MASK = 0xF0;
        /// <summary>
        /// A right shift by four moves a high nibble into the low half of a byte, dropping the low
        /// four bits.
        /// </summary>
        private const int BIT_SHIFT = 4;

        //--------------------------------------------------------- Constructors & Finalizers(コンストラクタ／ファイナライザ)
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageEncoder()
        {
        }
    
        // ======================================================= public method
        #region public

        /// <summary>
        /// エンコード処理の実行.
        /// </summary>
        /// <param name="imgPath">元の画像ファイルパス</param>
        /// <param name="gtnbPath">エンコード後のファイルパス</param>
        public CommonDefine.eErrType Encoder(string imgPath, out string gtnbPath)
        {
            // Exceptions from loading the bitmap propagate to the caller. MainForm only calls this
            // after its existence, format, depth and size checks all pass.
            using (Bitmap loadImg = new Bitmap(imgPath))
            {
                Rectangle rect = new Rectangle(0, 0, loadImg.Width, loadImg.Height);
                // Requesting Format24bppRgb gives three bytes per pixel, stored in blue, green,
                // red order.
                System.Drawing.Imaging.BitmapData bmp = loadImg.LockBits(rect,
                    System.Drawing.Imaging.ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                // byte配列に変換
                byte[] imgBuffer = new byte[loadImg.Width * 3 * loadImg.Height];
                // The copy reads width*3*height bytes as rows laid end to end. That matches the
                // locked memory when width*3 is a multiple of four, as with 320 pixels (960 bytes
                // per row).
                System.Runtime.InteropServices.Marshal.Copy(bmp.Scan0, imgBuffer, 0,
                    imgBuffer.Length);

                // gtnbデータ作成.
                byte[] tmpBuffer = new byte[loadImg.Width * 2 * loadImg.Height];
                // i steps through source bytes three at a time and j through output bytes two at a
                // time. For 320x240 the loop runs 76,800 times, reading 230,400 bytes and writing
                // 153,600.
                int i = 0;
                int j = 0;

                // エンコード作成
                for (; i + 2 < imgBuffer.Length && j + 1 < tmpBuffer.Length; i += 3, j += 2)
                {
                    byte b, g, r;
                    b = imgBuffer[i];
                    g = imgBuffer[i + 1];
                    r = imgBuffer[i + 2];

                    // The first output byte holds red's high nibble in its low half, with the
                    // upper half zero. For example, r=255 gives 15.
                    tmpBuffer[j] = (byte)(r >> BIT_SHIFT);
                    // The second output byte holds green's high nibble above blue's. For example,
                    // g=100 and b=200 give 96|12 = 108.
                    tmpBuffer[j + 1] = (byte)((g & MASK) | (b >> BIT_SHIFT));
                }

                // The pixels are unlocked once the buffer holds its own copy. The bitmap itself is
                // disposed when the using block ends.
                loadImg.UnlockBits(bmp);

                //ファイル書き込み.
                gtnbPath = WriteFile(imgPath, tmpBuffer);
                // WriteFile reports any write failure as an empty path, which is mapped here to
                // SystemErr. gtnbPath is then empty as well.
                if (string.IsNullOrEmpty(gtnbPath))
                {
                    return CommonDefine.eErrType.SystemErr;
                }

                return CommonDefine.eErrType.NoErr;
            }
        }



        #endregion

        /// <summary>
        /// ファイルの作成.
        /// </summary>
        /// <param name="imgPath">元の画像パス</param>
        /// <param name="tmpBuff">エンコード後のバイトデータ</param>
        /// <returns>エンコード後のフィールパス</returns>
        private string WriteFile(string imgPath, byte[] tmpBuff)
        {
            // FileMode.Create below would overwrite a file, but this name was chosen because no
            // file existed at it when it was checked.
            string sfilePath = GetNewImgFileName(imgPath);
            FileStream sw = null;
            try
            {
                // If opening throws, sw stays null, and the catch turns the failure into an empty
                // return value.
                sw = new FileStream(sfilePath, FileMode.Create, FileAccess.Write);
                sw.Write(tmpBuff, 0, tmpBuff.Length);
            }
            #region catch 例外処理
            catch
            {
                // エラー時の例外処理
                sfilePath = string.Empty;
            }
            #endregion
            finally
            {
                if (sw != null)
                {
                    // This runs on both success and failure, so the stream is closed even when the
                    // write throws.
                    sw.Close();
                }
            }
            return sfilePath;
        }



        /// <summary>
        /// 保存ファイルパスの取得.
        /// </summary>
        /// <param name="imgPath">ファイルパス</param>
        /// <returns>拡張子違いのファイルパス</returns>
        private string GetNewImgFileName(string imgPath)
        {
            // a.bmp becomes a.gtnb. While that name is taken, the loop tries a_1.gtnb, a_2.gtnb
            // and so on until it finds one that does not exist.
            string sfilePath = Path.ChangeExtension(imgPath, CommonDefine.EXTENSION);
            // The stem is taken from the changed path, so the numbered names keep the original
            // base name.
            string fileName = Path.GetFileNameWithoutExtension(sfilePath);
            string dirName = Path.GetDirectoryName(sfilePath);
            int nIndex = 1;

            while( File.Exists(sfilePath))
            {
                sfilePath = Path.Combine(dirName,
                    string.Format("{0}_{1}{2}", fileName, nIndex++, CommonDefine.EXTENSION));
            }
            return sfilePath;
        }

    }
}
