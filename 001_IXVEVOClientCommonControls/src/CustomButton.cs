using System;
using System.Windows.Forms;
using System.Drawing;


namespace IXVEVO.Client.CommonControls
{
    /// <summary>
    /// Custom Button Control.
    /// </summary>
    public class CustomButton : Button
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomButton()
        {
            // Every size change, including the first layout, runs the rescale below.
            this.Resize += new EventHandler(this.CustomButton_Resize);
        }

        /// <summary>
        /// Custom Button Resize Event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void CustomButton_Resize(object sender, EventArgs e)
        {
            // With no background picture there is nothing to rescale, and the button keeps its
            // normal look.
            if (this.BackgroundImage == null)
            {
                return;
            }

            // The new bitmap is scaled from the current BackgroundImage to the full Width and
            // Height, so the picture's aspect ratio is not kept.
            Bitmap resizedImg = new Bitmap(this.BackgroundImage, new Size(this.Width, this.Height));
            this.BackgroundImage = resizedImg;
        }
    }
}
