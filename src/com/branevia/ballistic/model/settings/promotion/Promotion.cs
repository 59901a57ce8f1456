/*
 * Holds one promotion: expiry stamp, type, detail text, a related number, a slot and an image
 * name, all fixed at construction and read through getters. The Obsolete attribute makes the
 * compiler warn at every use.
 */
using System;
using UnityEngine;

namespace com.branevia.ballistic.model.settings.promotion
{
	[Obsolete("Will be replaced by in item promotion configuration and a banner manager")]
	public class Promotion
	{
		private long					expireDate;
		private PromotionType			promotionType;
		private string					promotionDetail;
		private int						promotionRelatedNumber;
		private PromotionSlot			promotionSlot;
		private string					promotionImage;

		/// <summary>
		/// Separate from the promotionImage name string; it is public and the constructor does not
		/// set it, so it stays null until a caller assigns a texture.
		/// </summary>
		public Texture2D				Image;

		public Promotion(long expireDate, PromotionType promotionType, string promotionDetail, int promotionRelatedNumber, PromotionSlot promotionSlot, string promotionImage)
		{
			this.expireDate				= expireDate;
			this.promotionType			= promotionType;
			this.promotionDetail		= promotionDetail;
			this.promotionRelatedNumber = promotionRelatedNumber;
			this.promotionSlot			= promotionSlot;
			this.promotionImage			= promotionImage;
		}
		
		public long ExpireDate
		{
			get
			{
				return expireDate;
			}
		}

		public PromotionType PromotionType
		{
			get
			{
				return promotionType;
			}
		}

		public string PromotionDetail
		{
			get
			{
				return promotionDetail;
			}
		}
		
		public int PromotionRelatedNumber
		{
			get
			{
				return promotionRelatedNumber;
			}
		}

		public PromotionSlot PromotionSlot
		{
			get
			{
				return promotionSlot;
			}
		}
		
		public string PromotionImage
		{
			get
			{
				return promotionImage;
			}
		}
	}
}
