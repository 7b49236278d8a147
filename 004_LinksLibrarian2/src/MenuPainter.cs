/*
 * Turns the items of a menu into owner-drawn items and paints each one itself: a 22-pixel left
 * column holding an image or check glyph, then the text, a right-aligned shortcut and a submenu
 * arrow. The constructor walks every item of the given menu, and SetMenuImage walks the item's
 * parent menu. Both hook MeasureItem and DrawItem onto each visible item once. SetMenuImage also
 * records an image index for the item in a table that DrawItem reads on every paint.
 */
namespace DralaLin.Windows.Controls.Menus
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Owner-draws the drop-down items of a menu, each with the image that SetMenuImage gives it.
	/// </summary>
	public class MenuPainter
	{
		#region private fields....

		/// <summary>
		/// Width of the left column: item text and separator lines both start this far in.
		/// </summary>
		private const int ImageWidth = 22;
		private ImageList images;
		/// <summary>
		/// Maps a MenuItem to its image-list index; an item with no entry gets a check glyph when
		/// Checked, or nothing.
		/// </summary>
		private Hashtable indexes = new Hashtable();

		#endregion

		#region Constructor....

		public MenuPainter(Menu menu, ImageList images)
		{
			this.images = images;
			foreach(MenuItem top in menu.MenuItems)
			{
				PaintItems(top);
			}
		}

		#endregion

		#region Methods....

		/// <summary>
		/// Shows the image at index left of the item's text; the items of a menu outside the main one
		/// (a context menu) are owner-drawn too.
		/// </summary>
		public void SetMenuImage(MenuItem item, int index)
		{
			// Hooks the item's siblings and their submenus first, so an item from a menu never
			// given to the constructor is owner-drawn too; items already hooked are skipped by
			// Paint.
			PaintItems(item.Parent);
			indexes[item] = index;
		}

		private void PaintItems(Menu parent)
		{
			foreach(MenuItem item in parent.MenuItems)
			{
				Paint(item);
				PaintItems(item);
			}
		}

		private void Paint(MenuItem item)
		{
			// The OwnerDraw test keeps handlers from being attached twice when a tree is walked
			// again.
			if(item.OwnerDraw || !item.Visible)
			{
				return;
			}
			item.OwnerDraw = true;
			item.MeasureItem += new MeasureItemEventHandler(MeasureItem);
			item.DrawItem += new DrawItemEventHandler(DrawItem);
		}

		private static string ShortcutText(MenuItem item)
		{
			if(!item.ShowShortcut || item.Shortcut == Shortcut.None)
			{
				return string.Empty;
			}
			return TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)item.Shortcut);
		}

		private void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			if(item.Text == "-")
			{
				e.ItemHeight = 8;
				return;
			}
			Font font = SystemInformation.MenuFont;
			SizeF text = e.Graphics.MeasureString(item.Text, font);
			SizeF keys = e.Graphics.MeasureString(ShortcutText(item), font);
			// Taller of image plus 4 and font plus 4: a 16-pixel image with a 13-pixel font gives
			// 20.
			e.ItemHeight = Math.Max(images.ImageSize.Height + 4, font.Height + 4);
			// Column, text, a 24-pixel gap, then the shortcut: a 60-pixel label with a 40-pixel
			// shortcut gives 22 + 60 + 24 + 40 = 146.
			e.ItemWidth = ImageWidth + (int)text.Width + 24 + (int)keys.Width;
		}

		private void DrawItem(object sender, DrawItemEventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) != 0 && item.Enabled;
			g.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Menu, r);
			if(item.Text == "-")
			{
				int y = r.Top + r.Height / 2;
				g.DrawLine(SystemPens.ControlDark, r.Left + ImageWidth, y, r.Right - 2, y);
				return;
			}
			Rectangle box = new Rectangle(r.Left + 2, r.Top + (r.Height - images.ImageSize.Height) / 2, images.ImageSize.Width, images.ImageSize.Height);
			// An index past the end of the image list falls through to the check glyph branch.
			if(indexes.Contains(item) && (int)indexes[item] < images.Images.Count)
			{
				Image image = images.Images[(int)indexes[item]];
				if(item.Enabled)
				{
					g.DrawImage(image, box);
				}
				else
				{
					ControlPaint.DrawImageDisabled(g, image, box.X, box.Y, SystemColors.Menu);
				}
			}
			else if(item.Checked)
			{
				ControlPaint.DrawMenuGlyph(g, box, item.RadioCheck ? MenuGlyph.Bullet : MenuGlyph.Checkmark);
			}
			Brush brush = !item.Enabled ? SystemBrushes.GrayText : selected ? SystemBrushes.HighlightText : SystemBrushes.MenuText;
			StringFormat format = new StringFormat();
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			format.LineAlignment = StringAlignment.Center;
			// The text and the right-aligned shortcut share this rectangle, which stops 8 pixels
			// short of the right edge.
			Rectangle text = new Rectangle(r.Left + ImageWidth, r.Top, r.Width - ImageWidth - 8, r.Height);
			g.DrawString(item.Text, SystemInformation.MenuFont, brush, text, format);
			format.Alignment = StringAlignment.Far;
			g.DrawString(ShortcutText(item), SystemInformation.MenuFont, brush, text, format);
			if(item.IsParent)
			{
				ControlPaint.DrawMenuGlyph(g, new Rectangle(r.Right - 14, r.Top + (r.Height - 12) / 2, 12, 12), MenuGlyph.Arrow);
			}
		}

		#endregion
	}
}
