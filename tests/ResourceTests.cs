using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace minermoleGUIcs.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// InitializeComponent reads every resource; a missing key leaves null (the default icon,
        /// no button image, an empty image list) rather than throwing.
        /// </summary>
        [Fact]
        public void FormsReadEveryResourceTheyUse()
        {
            System.Drawing.Icon defaultIcon;
            using (Form plain = new Form())
                defaultIcon = plain.Icon;
            using (Forms.SearchCloud cloud = new Forms.SearchCloud())
            using (Forms.Pref pref = new Forms.Pref())
            using (Forms.EmailIndexer email = new Forms.EmailIndexer())
            {
                foreach (Form form in new Form[] { cloud, pref, email })
                    Assert.NotSame(defaultIcon, form.Icon);
                ToolStrip bar = cloud.Controls.OfType<ToolStrip>().Single();
                Assert.All(bar.Items.OfType<ToolStripButton>(), b => Assert.NotNull(b.Image));
                // The category items use image indexes up to 55.
                Assert.Equal(56, cloud.Controls.OfType<ListView>().Single().LargeImageList.Images.Count);
            }
        }
    }
}
