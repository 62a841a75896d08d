/*
 * Binds a list of models to a RecyclerView through view holders built by a supplied factory, and
 * reports row taps as positions. OnCreateViewHolder inflates the given layout, wraps it with
 * Creator and hands the holder the adapter's OnClick. The holder's click handler passes back its
 * AdapterPosition, and that raises ItemClicked. Binding calls the holder's PopulateForm with the
 * model at that position.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;

namespace Qualato.Droid.Adapter
{
    public class QualatoAdapter<TModel, TViewHolder> : RecyclerView.Adapter where TViewHolder : BasePopulateViewHolder<TModel>
    {
        public List<TModel> Items { get; private set; }
        public int ResourceId { get; }
        public Func<View, TViewHolder> Creator { get; }

        public event EventHandler<int> ItemClicked;

        public QualatoAdapter(List<TModel> items, int resourceId, Func<View, TViewHolder> creator)
        {
            Items = items;
            ResourceId = resourceId;
            Creator = creator;
        }

        /// <summary>
        /// Replaces the list reference only; no change notification is raised here.
        /// </summary>
        public void SetListItems(List<TModel> items)
        {
            Items = items;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((TViewHolder)holder).PopulateForm(Items[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(ResourceId, parent, false);
            var viewHolder = Creator(view);

            viewHolder.SetClickListener(OnClick);
            return viewHolder;
        }

        private void OnClick(int position)
        {
            ItemClicked?.Invoke(this, position);
        }

        /// <summary>
        /// A null list counts as zero rows.
        /// </summary>
        public override int ItemCount => Items?.Count ?? 0;
    }

    public abstract class BasePopulateViewHolder<T> : RecyclerView.ViewHolder
    {
        private Action<int> _listener;

        public abstract void PopulateForm(T data);

        protected BasePopulateViewHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Each call adds another Click subscription to the item view, so one call per holder gives
        /// one handler per tap.
        /// </summary>
        public void SetClickListener(Action<int> listener)
        {
            _listener = listener;
            ItemView.Click += HandleClick;
        }

        /// <summary>
        /// Unhooks the click handler and drops the listener so the holder no longer points at the
        /// adapter's callback once disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ItemView != null)
            {
                ItemView.Click -= HandleClick;
            }

            _listener = null;

            base.Dispose(disposing);
        }

        private void HandleClick(object sender, EventArgs e)
        {
            _listener?.Invoke(AdapterPosition);
        }
    }
}
