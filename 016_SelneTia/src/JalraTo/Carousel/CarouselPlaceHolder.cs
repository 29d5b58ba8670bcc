/*
 * Holds two RectTransforms, lobby and hi-roller, and fetches an IPath and a
 * CashManShowCaseBehaviour from each on first access, caching the results. On Awake, it tags its
 * GameObject with the tag TagSettings gives for Carousel.
 */
using SelneTia.JalraTo.Geometry;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.SerializedObject;
using UnityEngine;


namespace SelneTia.JalraTo.Carousel
{
	public class CarouselPlaceHolder : MonoBehaviour
	{
		
		IPath									_carouselLobbyPath;
		IPath									_carouselHiRollerPath;
		
		CashManShowCaseBehaviour				_carouselLobby;
		CashManShowCaseBehaviour				_carouselHiRoller;
		
		public RectTransform					CarouselLobbyTransform;
		public RectTransform					CarouselHiRollerTransform;
		
		public IPath CarouselLobbyPath
		{
			get
			{
				if(_carouselLobbyPath == null)
				{
					// A missing component leaves the cache null, so the lookup reruns on every
					// access. An unassigned transform field throws a NullReferenceException here.
					_carouselLobbyPath = CarouselLobbyTransform.GetComponent(typeof(IPath)) as IPath;
				}
				
				return _carouselLobbyPath;
			}
		}
		
		public IPath CarouselHiRollerPath
		{
			get
			{
				if(_carouselHiRollerPath == null)
				{
					_carouselHiRollerPath = CarouselHiRollerTransform.GetComponent(typeof(IPath)) as IPath;
				}
				
				return _carouselHiRollerPath;
			}
		}
		
		public CashManShowCaseBehaviour CarouselLobby
		{
			get
			{
				if(_carouselLobby == null)
				{
					_carouselLobby = CarouselLobbyTransform.GetComponent<CashManShowCaseBehaviour>();
				}
				
				return _carouselLobby;
			}
		}
		
		public CashManShowCaseBehaviour CarouselHiRoller
		{
			get
			{
				if(_carouselHiRoller == null)
				{
					_carouselHiRoller = CarouselHiRollerTransform.GetComponent<CashManShowCaseBehaviour>();
				}
				
				return _carouselHiRoller;
			}
		}
		
		void Awake()
		{
			// Unity throws if the returned tag is not defined in the project's tag list.
			gameObject.tag = AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Carousel);
		}
	}
}
