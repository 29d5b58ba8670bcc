/*
 * Wraps a store product with the values a shop entry shows. When a collectables box award exists,
 * the constructor takes the minimum item and star counts from the product description and the
 * drop-rate lines from the award description. It then takes coins from a Coins award for gold
 * products, or from GameAmount otherwise. Award finds the box award on first read and caches it.
 */
using SelneTia.JalraTo.Core.Components.Payments;
using SelneTia.JalraTo.Data.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Domains.Purchasables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Payments
{
	public class ShopProductData
	{
		private readonly Func<AwardType, Func<IAward, bool>> _predicateAwards = awardType => award => award.Type == awardType;	// ** MUST BE FIELD

		private readonly IStoreProduct _product;
		private readonly ProductCurrencyCodeSymbol _productCurrencyCodeSymbol;
		private readonly CollectablesBoxesFactory _boxesFactory;
		private readonly IEnumerable<IAlbum> _album;
		private List<string> _dropRates;
		private readonly int _stars;
		private readonly int _minItems;
		private readonly long _coins;

		private ICollectablesBoxAward _award;

		public ShopProductData(IStoreProduct product, ProductCurrencyCodeSymbol currencyCodeSymbol,
			CollectablesBoxesFactory boxesFactory, IEnumerable<IAlbum> album)
		{
			// _product must be set first, because the Award getter below reads it.
			_product = product;
			_productCurrencyCodeSymbol = currencyCodeSymbol;
			_boxesFactory = boxesFactory;
			_album = album;

			if (Award != null)
			{
				// Case-insensitive; e.g. "Min 3 of 5* cards" gives _minItems 3 and _stars 5.
				// Without a match both stay 0.
				var regex = new Regex("min (\\d+) of (\\d+)\\*?", RegexOptions.IgnoreCase);
				Match match = regex.Match(_product.Description);

				if (match.Success && match.Groups.Count == 3)
				{
					_minItems = int.Parse(match.Groups[1].Value);
					_stars = int.Parse(match.Groups[2].Value);
				}

				string[] lines = Award.Description.Split('\n');

				if (lines.Length > 0)
				{
					_dropRates = lines.ToList();
				}
			}

			if (_product.Type == ProductType.Gold)
			{
				// Only the first Coins award counts, and only if it carries a long; otherwise
				// coins stay 0.
				var value = _product.Awards.FirstOrDefault(_predicateAwards(AwardType.Coins)) as IAward<long>;
				if (value != null)
				{
					_coins = value.AwardData;
				}
			}
			else
			{
				_coins = _product.GameAmount;
			}
		}

		public int IconId { get; set; }

		public IStoreProduct Product => _product;

		public int Stars => _stars;

		public int MinItems => _minItems;

		/// <summary>
		/// When no box award supplied drop rates, this returns an empty list, created once and
		/// kept.
		/// </summary>
		public List<string> DropRates => _dropRates ?? (_dropRates = new List<string>());

		public long Coins => _coins;

		public string GetProductPriceText()
		{
			return _productCurrencyCodeSymbol.GetProductPriceText(_product);
		}

		public IPromise<Sprite> GetBoxAwardSprite()
		{
			// Requires a box award. An album id with no match passes a null album on to the
			// factory.
			IAlbum album = _album.FirstOrDefault(a => a.Id == Award.AlbumId);

			IPromise<Sprite> promise = _boxesFactory.GetBoxSprite(album, Award.TierId, BoxSpriteType.Notification);

			return promise;
		}

		public ICollectablesBoxAward Award
		{
			get
			{
				// Only a found award is cached, so a product without one scans its awards again on
				// every read.
				if (_award == null)
				{
					var value = _product.Awards.FirstOrDefault(_predicateAwards(AwardType.CollectablesBox)) as IAward<ICollectablesBoxAward>;
					if (value != null)
					{
						_award = value.AwardData;
					}
				}

				return _award;
			}
		}
	}
}
