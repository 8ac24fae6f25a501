/*
 * A list cell with a fixed height of 60 whose View is a new RMTechnicianCellView.
 */
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    public class RMTechnicianCell :  ViewCell
    {
        public RMTechnicianCell ()
        {
            Height = 60;
            View = new RMTechnicianCellView ();
        }
    }
}
