/*
 * Runs one conversion per button click. btnLoad_Click asks for a file and runs CheckErrors, which
 * tests existence, BMP format, 24-bit pixels and 320x240 size in that order and stops at the first
 * failure. It encodes only when every check passes, shows the result box, and then updates the
 * preview panel. The panel shows name, size and picture after success and after a size error,
 * where a red warning appears over it. Any other outcome clears the panel. The PictureBox holds
 * one Bitmap at a time, and that Bitmap is disposed before it is replaced.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GTImageEncoderTool
{
    public class MainForm : Form
    {
        #region //--------------------------------------------------------- Constructors & Finalizers(コンストラクタ／ファイナライザ)
        /// <summary>
        /// Control creation and the Load and Click wiring all happen in InitializeComponent.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }
        #endregion //Constructors & Finalizers

        //-------------------------------------------------------- Events(イベント)
        #region //Event

        /// <summary>
        /// フォームロード完了時.
        /// </summary>
        /// <param name="sender">イベントを発生させたコントロール</param>
        /// <param name="e">イベントのデータ</param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The panel starts empty, so the designer's placeholder sizes never appear on screen.
            HideAllData();
        }

        /// <summary>
        /// 読み込み&変換ボタン.
        /// </summary>
        /// <param name="sender">イベントを発生させたコントロール</param>
        /// <param name="e">イベントのデータ</param>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            CommonDefine.eErrType errType = CommonDefine.eErrType.NoErr;
            ImageEncoder imgEncoder = new ImageEncoder();
            string gtnbPath = string.Empty;
            string imagePath = string.Empty;

            // An empty path means the user cancelled, and the form is left as it was.
            imagePath = OpenDialog();
            if (string.IsNullOrEmpty(imagePath))
            {
                return;
            }

            // The wait cursor covers the checks, the encoding and the result box, and is restored
            // at the end of the handler.
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            /// 画像サイズからエラー判定
            errType = CheckErrors(imagePath);
            // Encoder runs only when all four checks pass, which guarantees the 24-bit 320x240 BMP
            // whose layout it relies on.
            if(errType == CommonDefine.eErrType.NoErr)
            {
                errType = imgEncoder.Encoder(imagePath, out gtnbPath);
            }

            // On success the dialog names the written .gtnb file. On any failure it names the
            // selected source image instead.
            using (CommonDialog comm = new CommonDialog(errType,
                (errType == CommonDefine.eErrType.NoErr) ? gtnbPath : imagePath))
            {
                comm.ShowDialog();
            }

            // 変換できた場合と画像サイズエラーの場合に、ファイル表示を行う.
            switch (errType)
            {
                // A size error still previews the image, with the red warning shown over it.
                case CommonDefine.eErrType.ImgSizeErr :
                    {
                        SetShowData(imagePath);
                        lblSizeWarning.Visible = true;
                    }
                    break;
                // After success the source image is previewed, not the encoded file.
                case  CommonDefine.eErrType.NoErr :
                    {
                        SetShowData(imagePath);
                        lblSizeWarning.Visible = false;
                    }
                    break;
                // Missing files, non-BMP files, non-24-bit images and write failures clear the
                // panel, disposing any earlier preview.
                default :
                    {
                        HideAllData();
                    }
                    break;
            }
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }



        #endregion

        //-------------------------------------------------------- METHOD(メソッド)

        /// <summary>
        /// すべての表示データを非表示にする.
        /// </summary>
        private void HideAllData()
        {
            // Disposing the old Bitmap releases it and the hold GDI+ keeps on the file it was
            // loaded from.
            if (pictPreview.Image != null)
            {
                pictPreview.Image.Dispose();
            }
            pictPreview.Image = null;
            this.lblImgName.Text = string.Empty;
            this.lblSizeHeight.Text = string.Empty;
            this.lblSizeWidth.Text = string.Empty;
            lblSizeWarning.Visible = false;
        }


        /// <summary>
        /// 各表示データの設定.
        /// </summary>
        /// <param name="imagePath">画像ファイルパス</param>
        private void SetShowData(string imagePath)
        {
            int nWidth;
            int nHeight;
            // The bool result is ignored. If the image cannot be read, the labels show the 320x240
            // defaults that GetImageSize sets first.
            GetImageSize(imagePath, out nWidth, out nHeight);

            this.lblImgName.Text = Path.GetFileName(imagePath);
            this.lblSizeHeight.Text = nHeight.ToString();
            this.lblSizeWidth.Text = nWidth.ToString();
            // The previous preview is disposed before the new Bitmap replaces it, so only one
            // stays open.
            if (this.pictPreview.Image != null)
            {
                this.pictPreview.Image.Dispose();
            }
            // The image is loaded fresh from disk. The PictureBox keeps it until the next
            // SetShowData or HideAllData disposes it.
            this.pictPreview.Image = new Bitmap(imagePath);
        }


        /// <summary>
        /// オープンファイルダイアログ.
        /// </summary>
        /// <returns>
        /// 空文字： ファイルを開かずにダイアログを終了.
        /// </returns>
        private string OpenDialog()
        {
            string imagePath = string.Empty;
            using (OpenFileDialog openFileDlg = new OpenFileDialog())
            {
                // ファイルフィルタ
                openFileDlg.Filter = "24bit Bitmap File(*.bmp;*.dib)|*.bmp;*.dib";
                openFileDlg.Title = "Select Image File";
                // This puts the process working directory back after the dialog closes, so
                // relative paths elsewhere are unaffected.
                openFileDlg.RestoreDirectory = true;

                // ファイルの存在チェックはこちらでやる.
                openFileDlg.CheckFileExists = false;
                // With both checks off, a typed name that does not exist is still returned, and
                // CheckErrors then reports it as NoFileErr.
                openFileDlg.CheckPathExists = false;

                // Cancelling or closing the dialog yields an empty string, which the caller treats
                // as "do nothing".
                if (openFileDlg.ShowDialog() != DialogResult.OK)
                {
                    return string.Empty;
                }
                imagePath = openFileDlg.FileName;
            }
            return imagePath;
        }


        /// <summary>
        /// エラー判定.
        /// </summary>
        /// <param name="path">画像ファイルパス</param>
        /// <returns>エラー状態：共通定義参照</returns>
        private CommonDefine.eErrType CheckErrors(string path)
        {
            // Each later check opens the file, so existence is tested first. The first failing
            // check decides the result: a PNG reports NotBitmapErr even though it is also the
            // wrong size.
            if (!File.Exists(path))
            {
                return CommonDefine.eErrType.NoFileErr;
            }

            if (!CheckIsBitMapFile(path))
            {
                return CommonDefine.eErrType.NotBitmapErr;
            }

            // The depth check only runs for BMP files, so an 8-bit BMP reports BitSizeErr.
            if (!CheckBitSize(path))
            {
                return CommonDefine.eErrType.BitSizeErr;
            }

            // Size is tested last, so ImgSizeErr only occurs for a readable 24-bit BMP, which the
            // preview can then show.
            if (!CheckImageSize(path))
            {
                return CommonDefine.eErrType.ImgSizeErr;
            }


            return CommonDefine.eErrType.NoErr;
        }

        /// <summary>
        /// 画像サイズの判定.
        /// </summary>
        /// <param name="path">画像ファイルパス</param>
        /// <returns>
        /// ture：正常
        /// </returns>
        private bool CheckImageSize(string path)
        {
            bool bRet = false;
            Image img = null;
            try
            {
                // If FromFile throws, the empty catch leaves bRet false, and the image counts as
                // the wrong size.
                img = Image.FromFile(path);
                if (img.Width == CommonDefine.IMG_WIDTH
                    && img.Height == CommonDefine.IMG_HEIGHT)
                {
                    bRet = true;
                }
                img.Dispose();
            }
            catch
            { }
            return bRet;
        }

        /// <summary>
        /// 画像フォーマットの判定.
        /// </summary>
        /// <param name="path">画像ファイルパス</param>
        /// <returns>
        /// ture：bitmap.
        /// </returns>
        private bool CheckIsBitMapFile(string path)
        {
            bool bRet = false;
            Image img = null;
            try
            {
                img = Image.FromFile(path);

                // RawFormat reflects the decoded contents, not the extension: a .dib file holding
                // BMP data passes, while a renamed PNG fails.
                if (img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                {
                    bRet = true;
                }

                img.Dispose();
            }
            catch
            { }
            return bRet;
        }

        /// <summary>
        /// ピクセルフォーマットの判定.
        /// </summary>
        /// <param name="path">画像ファイルパス</param>
        /// <returns>
        /// ture：24bit
        /// </returns>
        private bool CheckBitSize(string path)
        {
            bool bRet = false;
            Image img = null;
            try
            {
                img = Image.FromFile(path);
                // Only exact 24-bit RGB passes. 32-bit, 16-bit and indexed bitmaps fail here.
                if (img.PixelFormat
                    .Equals(System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                {
                    bRet = true;
                }

                img.Dispose();
            }
            catch
            { }
            return bRet;
        }

        /// <summary>
        /// 画像サイズの取得.
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <returns>読め込めたかどうか</returns>
        private bool GetImageSize(string path, out int width, out int height)
        {
            bool bRet = false;
            Image img = null;
            // These defaults are what the caller sees if the file cannot be opened, because the
            // out values are set before the try.
            width = CommonDefine.IMG_WIDTH;
            height = CommonDefine.IMG_HEIGHT;
            try
            {
                img = Image.FromFile(path);
                width = img.Width;
                height = img.Height;
                // true is set only after both dimensions have been read successfully.
                bRet = true;
                img.Dispose();
            }
            catch
            { }
            return bRet;
        }

        #region //Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer-added components create it. The child controls
            // are disposed by the base Form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Dispose

        #region //Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pictPreview = new System.Windows.Forms.PictureBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnLoad = new System.Windows.Forms.Button();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblAster = new System.Windows.Forms.Label();
            this.lblSizeWidth = new System.Windows.Forms.Label();
            this.lblSizeHeight = new System.Windows.Forms.Label();
            this.lblSizeTitle = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblSizeWarning = new System.Windows.Forms.Label();
            this.lblImgName = new System.Windows.Forms.Label();
            this.chkDebug2 = new System.Windows.Forms.CheckBox();
            this.chkDebug1 = new System.Windows.Forms.CheckBox();
            this.lblDebug = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // pictPreview
            // 
            this.pictPreview.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pictPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictPreview.Location = new System.Drawing.Point(282, 75);
            this.pictPreview.Name = "pictPreview";
            this.pictPreview.Size = new System.Drawing.Size(320, 240);
            this.pictPreview.TabIndex = 0;
            this.pictPreview.TabStop = false;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(546, 331);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(68, 12);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = "Version 1.00";
            // 
            // btnLoad
            // 
            this.btnLoad.FlatAppearance.BorderSize = 2;
            this.btnLoad.FlatAppearance.MouseDownBackColor = System.Drawing.Color.LightGray;
            this.btnLoad.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSkyBlue;
            this.btnLoad.Font = new System.Drawing.Font("Arial", 10F);
            this.btnLoad.Location = new System.Drawing.Point(18, 20);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(229, 54);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "Load and Convert";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Font = new System.Drawing.Font("Arial", 10F);
            this.lblFileName.Location = new System.Drawing.Point(15, 99);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(71, 16);
            this.lblFileName.TabIndex = 2;
            this.lblFileName.Text = "File Name";
            // 
            // lblAster
            // 
            this.lblAster.AutoSize = true;
            this.lblAster.Font = new System.Drawing.Font("Arial", 12F);
            this.lblAster.Location = new System.Drawing.Point(528, 54);
            this.lblAster.Name = "lblAster";
            this.lblAster.Size = new System.Drawing.Size(14, 18);
            this.lblAster.TabIndex = 1;
            this.lblAster.Text = "*";
            this.lblAster.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSizeWidth
            // 
            this.lblSizeWidth.Font = new System.Drawing.Font("Arial", 12F);
            this.lblSizeWidth.Location = new System.Drawing.Point(468, 54);
            this.lblSizeWidth.Name = "lblSizeWidth";
            this.lblSizeWidth.Size = new System.Drawing.Size(53, 18);
            this.lblSizeWidth.TabIndex = 1;
            this.lblSizeWidth.Text = "12345";
            this.lblSizeWidth.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSizeHeight
            // 
            this.lblSizeHeight.Font = new System.Drawing.Font("Arial", 12F);
            this.lblSizeHeight.Location = new System.Drawing.Point(549, 54);
            this.lblSizeHeight.Name = "lblSizeHeight";
            this.lblSizeHeight.Size = new System.Drawing.Size(53, 18);
            this.lblSizeHeight.TabIndex = 1;
            this.lblSizeHeight.Text = "12345";
            this.lblSizeHeight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSizeTitle
            // 
            this.lblSizeTitle.AutoSize = true;
            this.lblSizeTitle.Font = new System.Drawing.Font("Arial", 12F);
            this.lblSizeTitle.Location = new System.Drawing.Point(371, 54);
            this.lblSizeTitle.Name = "lblSizeTitle";
            this.lblSizeTitle.Size = new System.Drawing.Size(90, 18);
            this.lblSizeTitle.TabIndex = 1;
            this.lblSizeTitle.Text = "Image Size:";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Font = new System.Drawing.Font("Arial", 10F);
            this.lblWidth.Location = new System.Drawing.Point(472, 30);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(44, 16);
            this.lblWidth.TabIndex = 1;
            this.lblWidth.Text = "Width";
            this.lblWidth.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Font = new System.Drawing.Font("Arial", 10F);
            this.lblHeight.Location = new System.Drawing.Point(551, 30);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(48, 16);
            this.lblHeight.TabIndex = 1;
            this.lblHeight.Text = "Height";
            this.lblHeight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSizeWarning
            // 
            this.lblSizeWarning.AutoSize = true;
            this.lblSizeWarning.BackColor = System.Drawing.Color.Black;
            this.lblSizeWarning.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSizeWarning.ForeColor = System.Drawing.Color.Red;
            this.lblSizeWarning.Location = new System.Drawing.Point(327, 176);
            this.lblSizeWarning.Name = "lblSizeWarning";
            this.lblSizeWarning.Padding = new System.Windows.Forms.Padding(5);
            this.lblSizeWarning.Size = new System.Drawing.Size(256, 39);
            this.lblSizeWarning.TabIndex = 4;
            this.lblSizeWarning.Text = "Image Size Incorrect";
            this.lblSizeWarning.Visible = false;
            // 
            // lblImgName
            // 
            this.lblImgName.BackColor = System.Drawing.Color.White;
            this.lblImgName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblImgName.Location = new System.Drawing.Point(26, 116);
            this.lblImgName.Name = "lblImgName";
            this.lblImgName.Padding = new System.Windows.Forms.Padding(3, 1, 0, 1);
            this.lblImgName.Size = new System.Drawing.Size(221, 149);
            this.lblImgName.TabIndex = 5;
            // 
            // chkDebug2
            // 
            this.chkDebug2.AutoSize = true;
            this.chkDebug2.Location = new System.Drawing.Point(26, 321);
            this.chkDebug2.Name = "chkDebug2";
            this.chkDebug2.Size = new System.Drawing.Size(266, 16);
            this.chkDebug2.TabIndex = 6;
            this.chkDebug2.Text = "コンソールにバイナリデータを吐き出す。(非常に重い)";
            this.chkDebug2.UseVisualStyleBackColor = true;
            this.chkDebug2.Visible = false;
            // 
            // chkDebug1
            // 
            this.chkDebug1.AutoSize = true;
            this.chkDebug1.Location = new System.Drawing.Point(26, 299);
            this.chkDebug1.Name = "chkDebug1";
            this.chkDebug1.Size = new System.Drawing.Size(169, 16);
            this.chkDebug1.TabIndex = 6;
            this.chkDebug1.Text = "画像サイズチェックを無効にする";
            this.chkDebug1.UseVisualStyleBackColor = true;
            this.chkDebug1.Visible = false;
            // 
            // lblDebug
            // 
            this.lblDebug.AutoSize = true;
            this.lblDebug.Font = new System.Drawing.Font("Arial", 8F);
            this.lblDebug.Location = new System.Drawing.Point(12, 277);
            this.lblDebug.Name = "lblDebug";
            this.lblDebug.Size = new System.Drawing.Size(50, 14);
            this.lblDebug.TabIndex = 2;
            this.lblDebug.Text = "Debug用";
            this.lblDebug.Visible = false;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(626, 358);
            this.Controls.Add(this.chkDebug1);
            this.Controls.Add(this.chkDebug2);
            this.Controls.Add(this.lblImgName);
            this.Controls.Add(this.lblSizeWarning);
            this.Controls.Add(this.lblDebug);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lblSizeHeight);
            this.Controls.Add(this.lblSizeTitle);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblSizeWidth);
            this.Controls.Add(this.lblAster);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pictPreview);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Valbeto GT Image Encoder Tool";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion //Component Designer generated code

        /// <summary>
        /// This holds the single preview Bitmap owned by this form, which is null after
        /// HideAllData.
        /// </summary>
        private System.Windows.Forms.PictureBox pictPreview;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblAster;
        /// <summary>
        /// The width and height labels carry the designer placeholder "12345" until the first load
        /// clears them.
        /// </summary>
        private System.Windows.Forms.Label lblSizeWidth;
        private System.Windows.Forms.Label lblSizeHeight;
        private System.Windows.Forms.Label lblSizeTitle;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.Label lblHeight;
        /// <summary>
        /// This is visible only after an ImgSizeErr and is hidden by every other outcome.
        /// </summary>
        private System.Windows.Forms.Label lblSizeWarning;
        private System.Windows.Forms.Label lblImgName;
        private System.Windows.Forms.CheckBox chkDebug2;
        private System.Windows.Forms.CheckBox chkDebug1;
        private System.Windows.Forms.Label lblDebug;
    }
}
