/*
 * Keeps per-aspect-ratio copies of a carousel showcase's layout, tween, interpolation and inertia
 * settings in a ScriptableObject asset. ShowCaseConfiguratorData holds one set of values keyed by
 * Type and fills them by reading a ShowCaseBehaviour. ShowCaseConfiguratorStoreData owns the list
 * of these sets. Setup on the store adds any aspect ratio the list lacks, Configure re-captures
 * one ratio from the behaviour, and GetData looks an entry up by ratio. In this code, values flow
 * only from the behaviour into the stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Generic
{
	/// <summary>
	/// One serializable set of showcase settings; the field initializers are the values a new
	/// instance holds until Setup copies the behaviour's values in.
	/// </summary>
	[Serializable]
	public class ShowCaseConfiguratorData<ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>
		where ShowCaseBehaviourType : ShowCaseBehaviour<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>
		where CarouselSlotMediatorType : CarouselSlotMediator<CarouselSlotType, CaroselTileType>
		where CarouselSlotType : CarouselSlot<CaroselTileType>
		where CaroselTileType : ICarouselTile
	{


		/// <summary>
		/// Key that the store matches entries by; Setup below leaves it alone, so re-capturing
		/// values never changes which aspect ratio an entry belongs to.
		/// </summary>
		public ShowCaseConfiguratorAspetRatio Type = ShowCaseConfiguratorAspetRatio.Aspect16by10;
		public float OffsetSensibility = 200.0f;

		public float Width = 2.0f;
		public float Depth = 9.69f;
		public float SlotAspectRatio = 0.45f;

		public float TileHeight = 2.8f;
		public float TileDepth = 0.15f;
		public float TileDistance = 0.2f;

		public float TweenTime = 1.5f;

		public float LeftBorderOffset = 2.6f;
		public float RightBorderOffset = 2.6f;

		public float InterpolationPositionSpeed = 10.0f;
		public bool InterpolationPositionEnabled = false;

		public float InterpolationTranslationSpeed = 4.0f;
		public bool InterpolationTranslationEnabled = false;

		public float DecelerationRate = 0.01f;
		public bool Inertia = true;

		public  ShowCaseBehaviourMovementType MovementType;



		/// <summary>
		/// Overwrites every setting except Type with the behaviour's current value, taking
		/// TweenTime from AnimationTweenTime. It is virtual, so a derived data type can capture
		/// extra fields.
		/// </summary>
		public virtual void Setup(ShowCaseBehaviourType showCase)
		{

			OffsetSensibility = showCase.OffsetSensibility;
			Width = showCase.Width;
			Depth = showCase.Depth;
			SlotAspectRatio = showCase.SlotAspectRatio;

			TileHeight = showCase.TileHeight;
			TileDepth = showCase.TileDepth;
			TileDistance = showCase.TileDistance;

			TweenTime = showCase.AnimationTweenTime;

			LeftBorderOffset = showCase.LeftBorderOffset;
			RightBorderOffset = showCase.RightBorderOffset;

			InterpolationPositionSpeed = showCase.InterpolationPositionSpeed;
			InterpolationPositionEnabled = showCase.InterpolationPositionEnabled;

			InterpolationTranslationSpeed = showCase.InterpolationTranslationSpeed;
			InterpolationTranslationEnabled = showCase.InterpolationTranslationEnabled;


			DecelerationRate = showCase.DecelerationRate;
			Inertia = showCase.Inertia;
			MovementType = showCase.MovementType;



		}
	}


	public class ShowCaseConfiguratorStoreData<ShowCaseConfiguratorDataType, ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> : ScriptableObject
		where ShowCaseConfiguratorDataType : ShowCaseConfiguratorData<ShowCaseBehaviourType, CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>, new()
		where ShowCaseBehaviourType : ShowCaseBehaviour<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>
		where CarouselSlotMediatorType : CarouselSlotMediator<CarouselSlotType, CaroselTileType>
		where CarouselSlotType : CarouselSlot<CaroselTileType>
		where CaroselTileType : ICarouselTile
	{

		/// <summary>
		/// Lookups by Type take the first match, so a later entry with a duplicate Type is never
		/// returned by GetData.
		/// </summary>
		public List<ShowCaseConfiguratorDataType> ShowCaseConfiguratorDatas = new List<ShowCaseConfiguratorDataType>();



		/// <summary>
		/// Walks every value of the aspect-ratio enum and, for each one with no entry, creates an
		/// entry seeded from the behaviour's current settings; existing entries keep their values.
		/// For example, if the list already holds an Aspect16by10 entry, only the other ratios get
		/// new entries. The new() constraint on the data type is what allows the creation here.
		/// </summary>
		public void Setup(ShowCaseBehaviourType showCaseBehaviour)
		{
			foreach (ShowCaseConfiguratorAspetRatio enumeratorValue in Enum.GetValues(typeof(ShowCaseConfiguratorAspetRatio)))
			{
				ShowCaseConfiguratorDataType existingConfig = ShowCaseConfiguratorDatas.FirstOrDefault(a => a.Type == enumeratorValue);

				if (existingConfig == null)
				{
					var showConfiguratorData = new ShowCaseConfiguratorDataType();
					showConfiguratorData.Type = enumeratorValue;
					showConfiguratorData.Setup(showCaseBehaviour);
					ShowCaseConfiguratorDatas.Add(showConfiguratorData);
				}
			}
		}

		/// <summary>
		/// Replaces the stored settings for one aspect ratio with the behaviour's current values.
		/// If no entry exists for that ratio it does nothing, so Setup has to run first before a
		/// new ratio can be captured.
		/// </summary>
		public void Configure(ShowCaseBehaviourType showCaseBehaviour, ShowCaseConfiguratorAspetRatio aspectRatioConfig)
		{
			ShowCaseConfiguratorDataType showConfiguratorData = GetData(aspectRatioConfig);
			if (showConfiguratorData != null)
			{
				showConfiguratorData.Setup(showCaseBehaviour);
			}

		}

		/// <summary>
		/// Returns the first entry whose Type matches, or null when none does.
		/// </summary>
		public ShowCaseConfiguratorDataType GetData(ShowCaseConfiguratorAspetRatio type)
		{
			var configurator = (from a in ShowCaseConfiguratorDatas where a.Type == type select a).FirstOrDefault();

			return configurator;

		}




	}
}
