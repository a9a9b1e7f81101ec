/*
 * Shows a fixed palette as a grid of small cells and lets the user pick a color by clicking or
 * dragging over it, or by typing a hex value; the choice is read or set through Selected. The
 * constructor builds the palette from two lookup tables, draws it once into BImage, draws a marker
 * into TImage, and selects black. Paint then combines both on the client area each time. Mouse
 * picks and the Selected setter both update SPos (the marked cell) and SColor (the chosen color,
 * red in the low byte) and then call Redraw, which repaints and refreshes the sample panel and the
 * hex box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
    public class FormColor : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            // The two bitmaps are created in the constructor and live as long as the form, so they
            // are released here with the designer components.
            if(disposing)
            {
                BImage.Dispose();
                TImage.Dispose();
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private Button PushCancel;
        private Button PushOK;
        private Label LabelSample;
        private Panel PanelSample;
        private Label LabelRGB;
        private TextBox TextRGB;
        private void InitializeComponent()
        {
            this.PushCancel = new System.Windows.Forms.Button();
            this.PushOK = new System.Windows.Forms.Button();
            this.LabelSample = new System.Windows.Forms.Label();
            this.PanelSample = new System.Windows.Forms.Panel();
            this.LabelRGB = new System.Windows.Forms.Label();
            this.TextRGB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // PushCancel
            // 
            this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PushCancel.Location = new System.Drawing.Point(116, 172);
            this.PushCancel.Name = "PushCancel";
            this.PushCancel.Size = new System.Drawing.Size(75, 23);
            this.PushCancel.TabIndex = 5;
            this.PushCancel.Text = "Cancel";
            this.PushCancel.UseVisualStyleBackColor = true;
            // 
            // PushOK
            // 
            this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PushOK.Location = new System.Drawing.Point(36, 172);
            this.PushOK.Name = "PushOK";
            this.PushOK.Size = new System.Drawing.Size(75, 23);
            this.PushOK.TabIndex = 4;
            this.PushOK.Text = "OK";
            this.PushOK.UseVisualStyleBackColor = true;
            // 
            // LabelSample
            // 
            this.LabelSample.Location = new System.Drawing.Point(12, 12);
            this.LabelSample.Name = "LabelSample";
            this.LabelSample.Size = new System.Drawing.Size(36, 16);
            this.LabelSample.TabIndex = 0;
            this.LabelSample.Text = "Color";
            // 
            // PanelSample
            // 
            this.PanelSample.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PanelSample.Location = new System.Drawing.Point(48, 8);
            this.PanelSample.Name = "PanelSample";
            this.PanelSample.Size = new System.Drawing.Size(60, 20);
            this.PanelSample.TabIndex = 1;
            // 
            // LabelRGB
            // 
            this.LabelRGB.Location = new System.Drawing.Point(120, 12);
            this.LabelRGB.Name = "LabelRGB";
            this.LabelRGB.Size = new System.Drawing.Size(36, 16);
            this.LabelRGB.TabIndex = 2;
            this.LabelRGB.Text = "RGB";
            // 
            // TextRGB
            // 
            this.TextRGB.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextRGB.Location = new System.Drawing.Point(156, 8);
            this.TextRGB.MaxLength = 6;
            this.TextRGB.Name = "TextRGB";
            this.TextRGB.Size = new System.Drawing.Size(60, 20);
            this.TextRGB.TabIndex = 3;
            this.TextRGB.TabStop = false;
            this.TextRGB.Leave += new System.EventHandler(this.TextRGB_Leave);
            // 
            // FormColor
            // 
            this.AcceptButton = this.PushOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.PushCancel;
            this.Text = "Select a Color";
            this.ClientSize = new System.Drawing.Size(226, 200);
            this.ControlBox = false;
            this.Controls.Add(this.TextRGB);
            this.Controls.Add(this.LabelRGB);
            this.Controls.Add(this.PanelSample);
            this.Controls.Add(this.LabelSample);
            this.Controls.Add(this.PushCancel);
            this.Controls.Add(this.PushOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormColor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.FormColor_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormColor_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormColor_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormColor_MouseDown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormColor_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormColor_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private string IName;
        public InitFile Init;
        /// <summary>
        /// Pixel size of one palette cell: 4 wide, 2 high.
        /// </summary>
        private Size CSize;
        /// <summary>
        /// Palette dimensions: 49 columns by 63 rows.
        /// </summary>
        private Size PSize;
        /// <summary>
        /// 63 rows of brightness levels by 10 columns; Mix picks a column from this table for each
        /// color channel.
        /// </summary>
        private int[,] Band;
        /// <summary>
        /// One triple per palette column, giving the Band column used for red, green and blue in
        /// that order.
        /// </summary>
        private int[,] Mix;
        /// <summary>
        /// Packed color per cell, indexed [column,row], with red in bits 0-7, green in bits 8-15
        /// and blue in bits 16-23.
        /// </summary>
        private int[,] Pal;
        /// <summary>
        /// Top-left of the palette image in client coordinates.
        /// </summary>
        private Point BPos;
        private Size BSize;
        private Bitmap BImage;
        private Size TSize;
        private Bitmap TImage;
        /// <summary>
        /// Column and row of the cell that the marker is drawn on.
        /// </summary>
        private Point SPos;
        /// <summary>
        /// The chosen color in the same packing as Pal, which may be an exact typed color and not a
        /// palette entry.
        /// </summary>
        private int SColor;
        /// <summary>
        /// True between MouseDown and MouseUp, so MouseMove only picks while a button is held.
        /// </summary>
        private bool Drag;
        public FormColor()
        {
            InitializeComponent();
            // Settings file path, built from AssemblyInfo's RPath and used by the Load and
            // FormClosing handlers.
            IName = new AssemblyInfo().RPath + "LibFormCrop.Init";
            Init = new InitFile();
            CSize = new Size(4,2);
            PSize = new Size(49,63);
            Band = new int[,]
            {
                {  8,  7,  6,  5,  4,  3,  2,  1,  0,  0, },
                { 16, 14, 12, 10,  8,  6,  4,  2,  0,  6, },
                { 24, 21, 18, 15, 12,  9,  6,  3,  0, 12, },
                { 32, 28, 24, 20, 16, 12,  8,  4,  0, 16, },
                { 40, 35, 30, 25, 20, 15, 10,  5,  0, 20, },
                { 48, 42, 36, 30, 24, 18, 12,  6,  0, 24, },
                { 56, 49, 42, 35, 28, 21, 14,  7,  0, 28, },
                { 64, 56, 48, 40, 32, 24, 16,  8,  0, 32, },
                { 72, 63, 54, 45, 36, 27, 18,  9,  0, 36, },
                { 80, 70, 60, 50, 40, 30, 20, 10,  0, 40, },
                { 88, 77, 66, 55, 44, 33, 22, 11,  0, 44, },
                { 96, 84, 72, 60, 48, 36, 24, 12,  0, 48, },
                {104, 91, 78, 65, 52, 39, 26, 13,  0, 52, },
                {112, 98, 84, 70, 56, 42, 28, 14,  0, 56, },
                {120,105, 90, 75, 60, 45, 30, 15,  0, 60, },
                {128,112, 96, 80, 64, 48, 32, 16,  0, 64, },
                {136,119,102, 85, 68, 51, 34, 17,  0, 68, },
                {144,126,108, 90, 72, 54, 36, 18,  0, 72, },
                {152,133,114, 95, 76, 57, 38, 19,  0, 76, },
                {160,140,120,100, 80, 60, 40, 20,  0, 80, },
                {168,147,126,105, 84, 63, 42, 21,  0, 84, },
                {176,154,132,110, 88, 66, 44, 22,  0, 88, },
                {184,161,138,115, 92, 69, 46, 23,  0, 92, },
                {192,168,144,120, 96, 72, 48, 24,  0, 96, },
                {200,175,150,125,100, 75, 50, 25,  0,100, },
                {208,182,156,130,104, 78, 52, 26,  0,104, },
                {216,189,162,135,108, 81, 54, 27,  0,108, },
                {224,196,168,140,112, 84, 56, 28,  0,112, },
                {232,203,174,145,116, 87, 58, 29,  0,116, },
                {240,210,180,150,120, 90, 60, 30,  0,120, },
                {248,217,186,155,124, 93, 62, 31,  0,124, },
                {255,224,192,160,128, 96, 64, 32,  0,128, },
                {255,225,194,163,132,101, 70, 39,  8,132, },
                {255,226,196,166,136,106, 76, 46, 16,136, },
                {255,227,198,169,140,111, 82, 53, 24,140, },
                {255,228,200,172,144,116, 88, 60, 32,144, },
                {255,229,202,175,148,121, 94, 67, 40,148, },
                {255,230,204,178,152,126,100, 74, 48,152, },
                {255,231,206,181,156,131,106, 81, 56,156, },
                {255,232,208,184,160,136,112, 88, 64,160, },
                {255,233,210,187,164,141,118, 95, 72,164, },
                {255,234,212,190,168,146,124,102, 80,168, },
                {255,235,214,193,172,151,130,109, 88,172, },
                {255,236,216,196,176,156,136,116, 96,176, },
                {255,237,218,199,180,161,142,123,104,180, },
                {255,238,220,202,184,166,148,130,112,184, },
                {255,239,222,205,188,171,154,137,120,188, },
                {255,240,224,208,192,176,160,144,128,192, },
                {255,241,226,211,196,181,166,151,136,196, },
                {255,242,228,214,200,186,172,158,144,200, },
                {255,243,230,217,204,191,178,165,152,204, },
                {255,244,232,220,208,196,184,172,160,208, },
                {255,245,234,223,212,201,190,179,168,212, },
                {255,246,236,226,216,206,196,186,176,216, },
                {255,247,238,229,220,211,202,193,184,220, },
                {255,248,240,232,224,216,208,200,192,224, },
                {255,249,242,235,228,221,214,207,200,228, },
                {255,250,244,238,232,226,220,214,208,232, },
                {255,251,246,241,236,231,226,221,216,236, },
                {255,252,248,244,240,236,232,228,224,240, },
                {255,253,250,247,244,241,238,235,232,244, },
                {255,254,252,250,248,246,244,242,240,250, },
                {255,255,254,253,252,251,250,249,248,255, },
            };
            Mix = new int[,]
            {
                {0,8,8},{0,7,8},{0,6,8},{0,5,8},{0,4,8},{0,3,8},{0,2,8},{0,1,8},{0,0,8},{1,0,8},{2,0,8},{3,0,8},{4,0,8},{5,0,8},{6,0,8},{7,0,8},{8,0,8},{8,0,7},{8,0,6},{8,0,5},{8,0,4},{8,0,3},{8,0,2},{8,0,1},{8,0,0},{8,1,0},{8,2,0},{8,3,0},{8,4,0},{8,5,0},{8,6,0},{8,7,0},{8,8,0},{7,8,0},{6,8,0},{5,8,0},{4,8,0},{3,8,0},{2,8,0},{1,8,0},{0,8,0},{0,8,1},{0,8,2},{0,8,3},{0,8,4},{0,8,5},{0,8,6},{0,8,7},{9,9,9},
            };
            Pal = new int[PSize.Width,PSize.Height];
            int b;
            int a;
            for(b=0;b<PSize.Width;b++)
            {
                for(a=0;a<PSize.Height;a++)
                {
                    // Band row a is stored at row Height-a-1, so high rows end up at the top.
                    // Example: column 0 uses Mix {0,8,8}; at a=31, Band gives R=255, G=0, B=0, so
                    // pure red lands at row 31.
                    Pal[b,PSize.Height-a-1] = (Band[a,Mix[b,0]]) +
                                              (Band[a,Mix[b,1]]<<8) +
                                              (Band[a,Mix[b,2]]<<16);
                }
            }
            Size CA = new Size(0,0);
            Point CO = new Point(0,0);
            // Starts the palette 8 pixels below the sample panel, at Y = 8+20+8 = 36.
            BPos = new Point(8,PanelSample.Location.Y+PanelSample.Size.Height+8);
            // Three extra cell widths leave room for a one-cell gap and a triple-width last
            // column: (49+3)*4+2 = 210 pixels wide and 63*2+2 = 128 high.
            BSize = new Size((PSize.Width+3)*CSize.Width+2,PSize.Height*CSize.Height+2);
            BImage = new Bitmap(BSize.Width,BSize.Height);
            Graphics BGraph = Graphics.FromImage(BImage);
            // Border around columns 0-47 (x 0..193). The second rectangle frames the last column,
            // starting at x 196 after the gap.
            Rectangle BArea = new Rectangle(0,0,(PSize.Width-1)*CSize.Width+1,PSize.Height*CSize.Height+1);
            BGraph.DrawRectangle(Pens.Black,BArea);
            BArea = new Rectangle(PSize.Width*CSize.Width,0,3*CSize.Width+1,PSize.Height*CSize.Height+1);
            BGraph.DrawRectangle(Pens.Black,BArea);
            int C;
            Color TC;
            for(b=0;b<PSize.Width;b++)
            {
                for(a=0;a<PSize.Height;a++)
                {
                    C = Pal[b,a];
                    TC = Color.FromArgb(C&255,(C&65280)>>8,(C&16711680)>>16);
                    CA.Width = CSize.Width;
                    CA.Height = CSize.Height;
                    // The +1 keeps cells inside the one-pixel border.
                    CO.X = CSize.Width*b+1;
                    CO.Y = CSize.Height*a+1;
                    // The last column, Mix {9,9,9}, is the gray ramp. It is drawn three cells wide
                    // and moved one cell right, so it sits at x 197..208 with an empty gap at
                    // 193..196.
                    if(b == PSize.Width-1)
                    {
                        CA.Width *= 3;
                        CO.X += CSize.Width;
                    }
                    // A new SolidBrush is created for each cell here and released after use.
                    using(SolidBrush TB = new SolidBrush(TC))
                    {
                        BGraph.FillRectangle(TB,CO.X,CO.Y,CA.Width,CA.Height);
                    }
                }
            }
            BGraph.Dispose();
            TSize = new Size(24,24);
            TImage = new Bitmap(TSize.Width,TSize.Height);
            Graphics TGraph = Graphics.FromImage(TImage);
            CA.Width = 8;
            CA.Height = 4;
            CO.X = 0;
            // Draws four 8x4 black-edged white bars at the left, right, top and bottom edges of a
            // 24x24 image. The center 8..15 is left unpainted, so the chosen cell shows through
            // the marker.
            CO.Y = (TSize.Height-CA.Height)/2;
            TGraph.FillRectangle(Brushes.Black,CO.X,CO.Y,CA.Width,CA.Height);
            TGraph.FillRectangle(Brushes.White,CO.X+1,CO.Y+1,CA.Width-2,CA.Height-2);
            CO.X = TSize.Width-CA.Width;
            TGraph.FillRectangle(Brushes.Black,CO.X,CO.Y,CA.Width,CA.Height);
            TGraph.FillRectangle(Brushes.White,CO.X+1,CO.Y+1,CA.Width-2,CA.Height-2);
            CO.X = (TSize.Width-CA.Height)/2;
            CO.Y = 0;
            TGraph.FillRectangle(Brushes.Black,CO.X,CO.Y,CA.Height,CA.Width);
            TGraph.FillRectangle(Brushes.White,CO.X+1,CO.Y+1,CA.Height-2,CA.Width-2);
            CO.Y = TSize.Height-CA.Width;
            TGraph.FillRectangle(Brushes.Black,CO.X,CO.Y,CA.Height,CA.Width);
            TGraph.FillRectangle(Brushes.White,CO.X+1,CO.Y+1,CA.Height-2,CA.Width-2);
            TGraph.Dispose();
            SPos = new Point(0,0);
            SColor = 0;
            // Going through the setter places the marker. For black, the only exact match is the
            // gray column's darkest entry, so SPos becomes (48,62).
            this.Selected = Color.Black;
            Drag = false;
        }
        public Color Selected
        {
            get
            {
                return ColorFromInt(SColor);
            }
            set
            {
                // Picks the palette cell with the smallest squared RGB distance to the value. On
                // ties the earlier cell is kept. SColor still keeps the exact value, so the panel
                // and hex box show it even when no cell matches.
                int tr = value.R;
                int tg = value.G;
                int tb = value.B;
                int td = 0;
                for(int a=0;a<PSize.Width;a++)
                {
                    for(int b=0;b<PSize.Height;b++)
                    {
                        int c = Pal[a,b];
                        int r = tr - (c&255);
                        int g = tg - ((c&65280)>>8);
                        int bl = tb - ((c&16711680)>>16);
                        int d = r*r + g*g + bl*bl;
                        // td starts at 0, so the first cell has to be taken unconditionally;
                        // otherwise no distance could be smaller.
                        if((a == 0 && b == 0) || d < td)
                        {
                            td = d;
                            SPos.X = a;
                            SPos.Y = b;
                        }
                    }
                }
                SColor = IntFromColor(value);
                Redraw();
            }
        }
        private void FormColor_Load(object sender,EventArgs e)
        {
            // The file is loaded before FormLoad is given the form.
            Init.FileLoad(IName);
            Init.FormLoad(this);
        }
        /// <summary>
        /// The form is passed to FormSave before the file is written.
        /// </summary>
        private void FormColor_FormClosing(object sender,FormClosingEventArgs e)
        {
            Init.FormSave(this);
            Init.FileSave(IName);
        }
        /// <summary>
        /// Left empty so the background is not erased separately; Paint fills the whole client area
        /// itself, which avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
        private void FormColor_Paint(object sender,PaintEventArgs e)
        {
            Brush b;
            Size SA = this.ClientSize;
            // Everything is composed in an off-screen bitmap and copied to the screen in one
            // DrawImage.
            Bitmap GImage = new Bitmap(SA.Width,SA.Height);
            Graphics GGraph = Graphics.FromImage(GImage);
            b = new SolidBrush(this.BackColor);
            GGraph.FillRectangle(b,0,0,SA.Width,SA.Height);
            b.Dispose();
            GGraph.DrawImage(BImage,BPos.X,BPos.Y);
            // Centers the 24x24 marker on the cell: (4-24)/2 = -10 horizontally and (2-24)/2 = -11
            // vertically.
            Point CO = new Point(BPos.X+1+SPos.X*CSize.Width+(CSize.Width-TSize.Width)/2,BPos.Y+1+SPos.Y*CSize.Height+(CSize.Height-TSize.Height)/2);
            // The gray cell is three cells wide and shifted one cell right, so moving the marker 8
            // pixels centers it there (x offset 194 becomes 202).
            if(SPos.X == PSize.Width-1)
            {
                CO.X += CSize.Width*2;
            }
            GGraph.DrawImage(TImage,CO.X,CO.Y);
            GGraph.Dispose();
            e.Graphics.DrawImage(GImage,0,0);
            GImage.Dispose();
        }
        private void FormColor_MouseMove(object sender,MouseEventArgs e)
        {
            if(Drag == true)
            {
                Mouse(new Point(e.X,e.Y));
            }
        }
        private void FormColor_MouseDown(object sender,MouseEventArgs e)
        {
            Drag = true;
            Mouse(new Point(e.X,e.Y));
        }
        private void FormColor_MouseUp(object sender,MouseEventArgs e)
        {
            Drag = false;
        }
        private void Mouse(Point MPos)
        {
            // Turns the mouse position into a cell index over the whole image width, which spans
            // 52 cell widths (indices 0..51).
            int a = (MPos.X-(BPos.X+1))/CSize.Width;
            int b = (MPos.Y-(BPos.Y+1))/CSize.Height;
            if(a >= 0 && a < PSize.Width+3 && b >= 0 && b < PSize.Height)
            {
                // Index 48 here is the empty gap between the colors and the gray column, so clicks
                // on it are ignored.
                if(a == PSize.Width-1)
                {
                    return;
                }
                // Indices 49..51 all fall on the triple-width gray cell, which is column 48 in
                // Pal.
                if(a >= PSize.Width)
                {
                    a = PSize.Width-1;
                }
                SPos.X = a;
                SPos.Y = b;
                // A picked color is always a palette entry, unlike the Selected setter.
                SColor = Pal[a,b];
                Redraw();
            }
        }
        private void Redraw()
        {
            // Update forces the marker to repaint at once, before the panel and text change.
            this.Invalidate(false);
            this.Update();
            Color Col = Selected;
            PanelSample.BackColor = Col;
            TextRGB.Text = HexFromColor(Col);
            // Clears any selection in the hex box and puts the caret at the start.
            TextRGB.Select(0,0);
        }
        private void TextRGB_Leave(object sender,EventArgs e)
        {
            // The typed text is parsed only when focus leaves the box. The result goes through the
            // setter, so the marker moves to the nearest cell.
            this.Selected = ColorFromHex(((TextBox)sender).Text);
        }
        private Color ColorFromInt(int i)
        {
            // Uses the Pal/SColor packing: 255 decodes to red.
            int r = i&255;
            int g = (i&65280)>>8;
            int b = (i&16711680)>>16;
            return Color.FromArgb(r,g,b);
        }
        private int IntFromColor(Color c)
        {
            return c.R + (c.G<<8) + (c.B<<16);
        }
        private Color ColorFromHex(string h)
        {
            // Hex text is read as RRGGBB with red in the high byte, the reverse of the integer
            // packing, so "FF0000" is red.
            int x = (int)TextForm.GetHex(h);
            int r = (x&16711680)>>16;
            int g = (x&65280)>>8;
            int b = x&255;
            return Color.FromArgb(r,g,b);
        }
        private string HexFromColor(Color c)
        {
            // Writes two hex digits per channel in R, G, B order, matching ColorFromHex.
            return TextForm.SetHex(c.R,2) + TextForm.SetHex(c.G,2) + TextForm.SetHex(c.B,2);
        }
    }
}
