using System;
using Library;
using System.Drawing;
using System.Windows.Forms;

namespace ColorPick
{
    /// <summary>
    /// Opens the colour dialog on the RRGGBB colour given (black without one), then prints the
    /// dialog's result and the selected colour, e.g. "OK 1280EE".
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string h = args.Length > 0 ? args[0] : "";
            FormColor F = new FormColor();
            F.Selected = Color.FromArgb(255,Color.FromArgb((int)TextForm.GetHex(h)));
            DialogResult R = F.ShowDialog();
            Color C = F.Selected;
            Console.WriteLine(R + " " + TextForm.SetHex(C.ToArgb()&16777215,6));
        }
    }
}
