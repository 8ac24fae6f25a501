// Stand-in for DevExpress.Utils.AppearanceObject and its option classes: an appearance holds a font,
// a back colour and text options, each used only while its Use* option is on. Every change calls
// back the owning control, which applies the appearance to its Windows Forms properties.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        private readonly Action _changed;
        private Font _font;
        private Color _backColor;

        public AppearanceObject(Action changed)
        {
            _changed = changed;
            Options = new AppearanceOptions(changed);
            TextOptions = new TextOptions(changed);
        }

        public Font Font
        {
            get { return _font; }
            // Assigning a font here leaves Options.UseFont as it was, unlike DevExpress, where
            // setting Font also turns UseFont on.
            set { _font = value; _changed(); }
        }

        public Color BackColor
        {
            get { return _backColor; }
            // Likewise Options.UseBackColor stays unchanged here, whereas DevExpress turns it on
            // when BackColor is set.
            set { _backColor = value; _changed(); }
        }

        public AppearanceOptions Options { get; private set; }

        public TextOptions TextOptions { get; private set; }
    }

    public class AppearanceOptions
    {
        private readonly Action _changed;
        private bool _useFont;
        private bool _useBackColor;
        private bool _useTextOptions;

        public AppearanceOptions(Action changed)
        {
            _changed = changed;
        }

        public bool UseFont
        {
            get { return _useFont; }
            set { _useFont = value; _changed(); }
        }

        public bool UseBackColor
        {
            get { return _useBackColor; }
            set { _useBackColor = value; _changed(); }
        }

        public bool UseTextOptions
        {
            get { return _useTextOptions; }
            set { _useTextOptions = value; _changed(); }
        }
    }

    public class TextOptions
    {
        private readonly Action _changed;
        private Trimming _trimming;
        private VertAlignment _vAlignment;
        private WordWrap _wordWrap;

        public TextOptions(Action changed)
        {
            _changed = changed;
        }

        public Trimming Trimming
        {
            get { return _trimming; }
            set { _trimming = value; _changed(); }
        }

        public VertAlignment VAlignment
        {
            get { return _vAlignment; }
            set { _vAlignment = value; _changed(); }
        }

        public WordWrap WordWrap
        {
            get { return _wordWrap; }
            set { _wordWrap = value; _changed(); }
        }
    }

    public enum Trimming
    {
        Default,
        Word
    }

    public enum VertAlignment
    {
        Default,
        Top
    }

    public enum WordWrap
    {
        Default,
        Wrap
    }
}
