using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Library;
using Xunit;

namespace Library.Tests
{
    /// <summary>
    /// FormColor as a caller uses it. All tests are in one class, so xunit runs them one after
    /// another on the same display.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Raises the form's own mouse events as a press on the palette does.
        /// </summary>
        private class MouseForm : FormColor
        {
            public void Press(int x,int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left,1,x,y,0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left,1,x,y,0));
            }
        }
        /// <summary>
        /// Shows F modally, runs Act once it is on screen, closes it if Act left it open, and gives
        /// the dialog's result.
        /// </summary>
        private static DialogResult Show(FormColor F,Action Act)
        {
            F.Shown += (s,e) => { Act(); F.Close(); };
            return F.ShowDialog();
        }
        [Fact]
        public void SelectedKeepsExactColourAndShowsHex()
        {
            FormColor F = new FormColor();
            F.Selected = Color.FromArgb(18,128,238);
            Assert.Equal(Color.FromArgb(18,128,238),F.Selected);
            Assert.Equal("1280EE",F.Controls["TextRGB"].Text);
        }
        [Fact]
        public void MousePressSelectsCell()
        {
            // The grid starts at (9,37) in the client area; a cell is 4x2 pixels. Row 31 is the
            // full-strength row: column 0 is pure red and the grey column there is 808080.
            MouseForm F = new MouseForm();
            F.Press(9+0*4+1,37+31*2);
            Assert.Equal(Color.FromArgb(255,0,0),F.Selected);
            F.Press(9+49*4+1,37+31*2);
            Assert.Equal(Color.FromArgb(128,128,128),F.Selected);
            F.Press(9+48*4+1,37+10*2);
            Assert.Equal(Color.FromArgb(128,128,128),F.Selected);
            Assert.Equal("808080",F.Controls["TextRGB"].Text);
        }
        [Fact]
        public void OKAndCancelGiveTheirResults()
        {
            FormColor F = new FormColor();
            Assert.Equal(DialogResult.OK,Show(F,() => F.AcceptButton.PerformClick()));
            F = new FormColor();
            Assert.Equal(DialogResult.Cancel,Show(F,() => F.CancelButton.PerformClick()));
        }
        [Fact]
        public void NextOpeningIsWhereTheLastClosed()
        {
            FormColor F = new FormColor();
            Show(F,() => F.Location = new Point(123,77));
            F = new FormColor();
            Point P = Point.Empty;
            Show(F,() => P = F.Location);
            Assert.Equal(new Point(123,77),P);
            Assert.Contains("FormColor.Left=123",File.ReadAllLines(new AssemblyInfo().RPath + "LibFormCrop.Init"));
        }
        [Fact]
        public void InitFileRules()
        {
            string IName = Path.GetTempFileName();
            File.Delete(IName);
            Form F = new Form();
            F.Name = "Crop";
            F.Location = new Point(5,6);
            InitFile Init = new InitFile();
            Init.FileLoad(IName);
            Init.FormLoad(F);
            Assert.Equal(new Point(5,6),F.Location);
            File.WriteAllLines(IName,new string[] { "Other.Left=3" });
            Init = new InitFile();
            Init.FileLoad(IName);
            Init.FormSave(F);
            Init.FileSave(IName);
            Assert.Equal(new string[] { "Other.Left=3","Crop.Left=5","Crop.Top=6" },File.ReadAllLines(IName));
            File.Delete(IName);
        }
        [Fact]
        public void TypedHexIsAppliedOnLeave()
        {
            FormColor F = new FormColor();
            Control Box = F.Controls["TextRGB"];
            Show(F,() => { Box.Focus(); Box.Text = "ff8800"; ((Control)F.AcceptButton).Focus(); });
            Assert.Equal(Color.FromArgb(255,136,0),F.Selected);
            Assert.Equal("FF8800",Box.Text);
        }
        [Fact]
        public void HexRules()
        {
            Assert.Equal(0xFF8800,TextForm.GetHex("Ff8800"));
            Assert.Equal(255,TextForm.GetHex("ff"));
            Assert.Equal(0,TextForm.GetHex(""));
            Assert.Equal(0x12,TextForm.GetHex("12g4"));
            Assert.Equal("0A",TextForm.SetHex(10,2));
            Assert.Equal("0000FF",TextForm.SetHex(255,6));
        }
    }
}
