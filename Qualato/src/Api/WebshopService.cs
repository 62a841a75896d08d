using Qualato.Models.WebshopService;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Qualato.Api
{
	public class WebshopService : Api
	{
		private const string SERVICE_NAME = "WebshopService";

		public WebshopService()
		{
		}

		public async Task<ApiResult<WebshopModel[]>> GetMostPopulairWebshops()
		{
			// The method name is passed to Call exactly as spelled here, so renaming this string
			// changes the request.
			return await Call<WebshopModel[]>(SERVICE_NAME, "GetMostPopulairWebshops", null);
		}

		public async Task<ApiResult<WebshopModel[]>> GetBestCashbackWebshops()
		{
			return await Call<WebshopModel[]>(SERVICE_NAME, "GetBestCashbackWebshops", null);
		}

        
		public async Task<ApiResult<WebshopModel[]>> GetRecommendedWebshops()
		{
			return await Call<WebshopModel[]>(SERVICE_NAME, "GetRecommendedWebshops", null);
		}


        /// <summary>
        /// Same as calling GetMostPopulairWebshops but directly returns the data and no api result.
        /// </summary>
        /// <returns>WebshopModel[] or null</returns>
        public async Task<WebshopModel[]> GetMostPopulairWebshopsData()
        {
            var result = await GetMostPopulairWebshops();
            return result.Result;
        }

		public async Task<ApiResult<CategoryModel[]>> GetCategories()
		{
            return await Call<CategoryModel[]>(SERVICE_NAME, "GetCategories", new Dictionary<string, string>());
		}

        /// <summary>
        /// For the actualy main categories should GetCategories() be used.
        /// However there are a few extra categories, these are:
        ///
        /// GetPopulairWebshops	-357
        /// GetBestCasbackWebshops	-358
        /// GetRecommendedWebshops	-359
        /// 
        /// </summary>
        /// <returns>List of dictionary. Dictionary with only one value. key is name and value is the id</returns>
        public IList<IDictionary<string,string>> GetExtraCategories()
        {
            // A new list is built on every call, so callers can change it without affecting later
            // calls. The ids are strings, like CategoryModel.Id.
            return new List<IDictionary<string, string>>
            {
                new Dictionary<string, string> { { "populair_webshops", "-357" } },
                new Dictionary<string, string> { { "best_cashback", "-358" } },
                new Dictionary<string, string> { { "recommended_webshops", "-359" } }
            };
        }


		public async Task<List<WebshopModel>> GetWebshopsByCategory(string categoryId)
		{
			// The remote method name differs from this C# method name.
			var result = await Call<WebshopModel[]>(SERVICE_NAME, "GetWebshopsByCategoryId", new Dictionary<string, string>
			{
				{ "id", categoryId }
			});

			// This never returns null. A null Result gives an empty list, so callers cannot tell a
			// failed call from an empty category.
			return result.Result != null ? result.Result.ToList() : new List<WebshopModel>();
		}

		public async Task<ApiResult<WebshopUrlModel>> GetWebshopPartnerUrl(string webshopId)
		{
			return await Call<WebshopUrlModel>(SERVICE_NAME, "GetWebshopPartnerUrl", new Dictionary<string, string>
			{
				{ "id", webshopId }
			});
		}

		public async Task<ApiResult<WebshopModel[]>> Search(string query)
		{
			return await Call<WebshopModel[]>(SERVICE_NAME, "Search", new Dictionary<string, string>
			{
				{ "query", query }
			});
		}
	}
}
