/*
 * Fills one webshop grid cell from a WebshopModel with its name, its cashback text and a logo
 * loaded by Picasso, falling back when fields are null.
 */
using Android.Views;
using Android.Widget;
using Qualato.Models.WebshopService;
using Qualato.Droid.Adapter;
using Qualato.Droid.Utils;
using Square.Picasso;

namespace Qualato.Droid.ViewHolders
{
    internal class AllWebshopsViewHolder : BasePopulateViewHolder<WebshopModel>
    {
        private readonly View _itemView;
        private readonly TextView _webshopName;
        private readonly ImageView _webshopImage;
        private readonly TextView _cashback;

        public AllWebshopsViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            _webshopName = itemView.FindViewById<TextView>(Resource.Id.webshopName);
            _webshopImage = itemView.FindViewById<ImageView>(Resource.Id.webshopImage);
            _cashback = itemView.FindViewById<TextView>(Resource.Id.webshopCashback);
        }

        public override void PopulateForm(WebshopModel model)
        {
            // A missing cashback shows as "0%". The "$OR$" token is replaced by the connector
            // resource text, so "5%$OR$10%" keeps both values joined by that text.
            string cashbackMax = model.MaxCashback ?? "0%";
            cashbackMax = cashbackMax.Replace("$OR$", Resource.String.connector.GetString());

            // Falls back to the default name resource when the model has none.
            _webshopName.Text = model.WebshopName ?? Resource.String.defaultName.GetString();
            _cashback.Text = cashbackMax;

            // Only the placeholder hides the cashback and turns off clicks; a real webshop sets both
            // back, as a recycled view may still hold the placeholder's settings.
            if (model.Id == "-951")
            {
                _cashback.Visibility = ViewStates.Invisible;
                _itemView.Clickable = false;
            }
            else
            {
                _cashback.Visibility = ViewStates.Visible;
                _itemView.Clickable = true;
            }

            // Picasso loads the image asynchronously into this recycled ImageView, resized to 150
            // by 100 pixels.
            Picasso.With(Android.App.Application.Context).Load(model.WebshopImage).Resize(150, 100).Into(_webshopImage);
        }
    }
}
