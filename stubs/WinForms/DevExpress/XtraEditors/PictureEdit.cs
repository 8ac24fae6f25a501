// Stand-in for DevExpress.XtraEditors.PictureEdit and its repository item: a Windows Forms
// PictureBox showing the image given as EditValue, with size mode, border and appearance taken from
// Properties once its initialisation ends.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Properties = new RepositoryItemPictureEdit(ApplyProperties);
        }

        public RepositoryItemPictureEdit Properties { get; private set; }

        public object EditValue
        {
            get { return Image; }
            // A byte array here gives no image, unlike DevExpress, which also shows images given
            // as bytes.
            set { Image = value as Image; }
        }

        private void ApplyProperties()
        {
            if (Properties == null)
                return;
            switch (Properties.SizeMode)
            {
                case PictureSizeMode.Zoom:
                // Squeeze acts as Zoom here and enlarges small images; DevExpress shrinks only
                // images larger than the control.
                case PictureSizeMode.Squeeze:
                    SizeMode = PictureBoxSizeMode.Zoom;
                    break;
                default:
                    SizeMode = PictureBoxSizeMode.Normal;
                    break;
            }
            BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
            if (Properties.Appearance.Options.UseFont)
                Font = Properties.Appearance.Font;
            if (Properties.Appearance.Options.UseBackColor)
                BackColor = Properties.Appearance.BackColor;
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPictureEdit : ISupportInitialize
    {
        private readonly Action _apply;
        private int _initCount;
        private PictureSizeMode _sizeMode;
        private BorderStyles _borderStyle;

        public RepositoryItemPictureEdit(Action apply)
        {
            _apply = apply;
            Appearance = new AppearanceObject(Changed);
        }

        public AppearanceObject Appearance { get; private set; }

        public bool AllowFocused { get; set; }

        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }

        public PictureSizeMode SizeMode
        {
            get { return _sizeMode; }
            set { _sizeMode = value; Changed(); }
        }

        public BorderStyles BorderStyle
        {
            get { return _borderStyle; }
            set { _borderStyle = value; Changed(); }
        }

        public void BeginInit()
        {
            _initCount++;
        }

        public void EndInit()
        {
            _initCount--;
            Changed();
        }

        private void Changed()
        {
            if (_initCount == 0)
                _apply();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum PictureSizeMode
    {
        Clip,
        Zoom,
        Squeeze
    }

    public enum BorderStyles
    {
        Default,
        NoBorder
    }

    public enum CameraMenuItemVisibility
    {
        Auto
    }
}
