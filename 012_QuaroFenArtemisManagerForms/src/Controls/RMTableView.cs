/*
 * A TableView subclass that adds nothing; its constructor is empty.
 */
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    public class RMTableView : Xamarin.Forms.TableView
    {
        public RMTableView()
        {

        }
    }
}
