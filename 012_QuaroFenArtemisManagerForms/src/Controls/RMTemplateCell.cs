/*
 * A list cell of height 120 that hosts a new RMTemplateCellView.
 */
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
	public class RMTemplateCell :  ViewCell
	{
        public RMTemplateCell()
        {
            Height = 120;
            View = new RMTemplateCellView();
        }
    }
}
