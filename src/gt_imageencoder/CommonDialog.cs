/*
 * Shows a fixed-size result box after a conversion attempt. The caller passes a result kind and a
 * file path, and the constructor fills the title and three labels from them. The designer method
 * creates those labels and an OK button, so it must run before any label is written. The OK button
 * is also the cancel button, so pressing Escape closes the box with an OK result, just as a click
 * does.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GTImageEncoderTool
{
    /// <summary>
    /// 共通完了ダイアログ
    /// </summary>
    public class CommonDialog : Form
    {
        private const string LBL_COMPLETED = "Completed";
        private const string LBL_ERROR = "Error";

        private const string LBL_FILE_NAME = "File Name: {0}" ;
        private const string LBL_FILE_PATH = "Path: {0}";

        private const string ERR_IMG_SIZE = "Image Size must be 320 * 240.";
        private const string ERR_BIT_SIZE = "File type must be 24-bit Bitmap.";
        private const string ERR_NOT_BITMAP_FILE = "File type must be 24-bit Bitmap.";
        private const string ERR_NO_FILE = "File does not exist.";
        private const string ERR_SYS_ERR = "System Error";

        //--------------------------------------------------------- Constructors & Finalizers(コンストラクタ／ファイナライザ)

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonDialog()
        {
            // With no arguments the designer defaults stay: the title and error line both read
            // "Error", and the name and path labels keep their placeholder text.
            InitializeComponent();
        }

        /// <summary>
        /// 初期化付きコンストラクタ
        /// </summary>
        /// <param name="type">エラータイプ</param>
        /// <param name="filePath">エラーファイルパス</param>
        public CommonDialog(CommonDefine.eErrType type, string filePath)
        {
            // This must come first, because it creates lblName, lblPath and lblError, which the
            // next lines write to.
            InitializeComponent();

            this.Text = LBL_ERROR;

            // エラーに対してコントロールを設定する
            this.lblName.Text = string.Format(LBL_FILE_NAME, Path.GetFileName(filePath));
            // GetDirectoryName drops the file name, so for dir\a.gtnb the label reads "Path: dir"
            // while lblName reads "File Name: a.gtnb".
            this.lblPath.Text = string.Format(LBL_FILE_PATH, Path.GetDirectoryName(filePath));

            // A value with no case here leaves lblError at its designer text. BitSizeErr and
            // NotBitmapErr show the same message.
            switch (type)
            {
                case CommonDefine.eErrType.ImgSizeErr :
                    this.lblError.Text = ERR_IMG_SIZE;
                    break;
                case CommonDefine.eErrType.BitSizeErr:
                    this.lblError.Text = ERR_BIT_SIZE;
                    break;
                case CommonDefine.eErrType.NotBitmapErr:
                    this.lblError.Text = ERR_NOT_BITMAP_FILE;
                    break;
                case CommonDefine.eErrType.NoFileErr:
                    this.lblError.Text = ERR_NO_FILE;
                    break;
                case CommonDefine.eErrType.SystemErr:
                    this.lblError.Text = ERR_SYS_ERR;
                    break;
                // Success reuses the same box: the title becomes Completed and the error line is
                // blanked, while the name and path labels still describe the given file.
                case CommonDefine.eErrType.NoErr:
                    this.Text = LBL_COMPLETED;
                    this.lblError.Text = string.Empty ;
                    break;
            }
        }
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer-added components create it, so only the base
            // form is disposed in that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code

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
            this.lblError = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.Location = new System.Drawing.Point(27, 25);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(30, 12);
            this.lblError.TabIndex = 0;
            this.lblError.Text = LBL_ERROR;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(27, 55);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(40, 12);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name: ";
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(27, 77);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(38, 12);
            this.lblPath.TabIndex = 0;
            this.lblPath.Text = "Path:  ";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(209, 122);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // CommonDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(493, 157);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblError);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommonDialog";
            this.Text = LBL_ERROR;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code

        /// <summary>
        /// These are created in InitializeComponent and filled by the two-argument constructor.
        /// </summary>
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblPath;
        /// <summary>
        /// DialogResult OK makes a click close a modal ShowDialog with that result.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
    }
}
