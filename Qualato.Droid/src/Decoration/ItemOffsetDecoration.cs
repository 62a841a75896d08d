/*
 * Gives every RecyclerView item the same spacing on all four sides, either as a pixel count or
 * read from a dimension resource.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Qualato.Droid.Decoration
{
    public class ItemOffsetDecoration : RecyclerView.ItemDecoration
    {
        private int _itemOffset;

        public ItemOffsetDecoration(int itemOffset)
        {
            _itemOffset = itemOffset;
        }

        /// <summary>
        /// The dimension is converted to whole pixels for the current display.
        /// </summary>
        public ItemOffsetDecoration(Context context, int itemOffsetId) :
            this(context.Resources.GetDimensionPixelSize(itemOffsetId))
        {
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);
            // Overwrites whatever offsets the base call set.
            outRect.Set(_itemOffset, _itemOffset, _itemOffset, _itemOffset);
        }
    }
}
