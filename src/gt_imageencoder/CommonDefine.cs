/*
 * Holds the shared constants: the output file extension, the required 320x240 input size, and the
 * result kinds that the checks and the encoder pass to the result dialog.
 */
namespace GTImageEncoderTool
{
    public static class CommonDefine
    {
        /// <summary>
        /// 拡張子.
        /// </summary>
        public const string EXTENSION = ".gtnb";

        public const int IMG_WIDTH = 320;
        public const int IMG_HEIGHT = 240;

        public enum eErrType
        {
            ImgSizeErr = 0,
            BitSizeErr,
            NotBitmapErr,
            NoFileErr,
            SystemErr,
            NoErr
        }
    }
}
