/*
 * Picks a presenter prefab for a CRM item by the runtime type of its delivery target, instantiates
 * it under this object and hands it the item. Awake fills an ordered list of pairs, each an
 * interface type with a prefab. OnInitializeState searches that list and either builds the
 * presenter and reports the CRM as shown, or closes the CRM at once. A flag set by that search
 * tells OnEnterState whether to leave the state straight away.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmFactory : PresenterBehaviour, StateMachine.IEnterStateHandler, StateMachine.IInitializeStateHandler<SelneTia.CyleBex.Domain.Crm.ICrmItem>
    {
        public GameObject BlankTargetPrefab;
        public GameObject UrlTargetPrefab;
        public GameObject CatalogTargetPrefab;
        public GameObject ProductTargetPrefab;
        public GameObject CategoryTargetPrefab;
        public GameObject GameTargetPrefab;
        public GameObject FacebookTargetPrefab;
        public GameObject ProvideDataPrefab;
        public GameObject AllocatedItemPrefab;
        public GameObject CoinsPrefab;

        /// <summary>
        /// A list rather than a dictionary, because lookup tests assignability in registration
        /// order; when a target implements several registered interfaces, the first one registered
        /// wins.
        /// </summary>
        private readonly List<KeyValuePair<Type, GameObject>> _crmPrefabs = new List<KeyValuePair<Type, GameObject>>();

        private void Awake()
        {
            RegisterCrmTargetPrefab<ICrmBlankTarget>(BlankTargetPrefab);
            RegisterCrmTargetPrefab<ICrmUrlTarget>(UrlTargetPrefab);
            RegisterCrmTargetPrefab<ICrmProductTarget>(ProductTargetPrefab);
            RegisterCrmTargetPrefab<ICrmCatalogTarget>(CatalogTargetPrefab);
            RegisterCrmTargetPrefab<ICrmGameCategoryTarget>(CategoryTargetPrefab);
            RegisterCrmTargetPrefab<ICrmGameTarget>(GameTargetPrefab);
            RegisterCrmTargetPrefab<ICrmFacebookConnectTarget>(FacebookTargetPrefab);
            RegisterCrmTargetPrefab<ICrmAllocatedItemTarget>(AllocatedItemPrefab);
            RegisterCrmTargetPrefab<ICrmCoinsTarget>(CoinsPrefab);
            RegisterCrmTargetPrefab<ICrmUserProvidedDetailTarget>(ProvideDataPrefab);
        }

        private void RegisterCrmTargetPrefab<TTarget>(GameObject crmPrefab) where TTarget : ICrmTarget
        {
            var targetType = typeof(TTarget);
            // A missing prefab is only warned about and is still registered, so a target of that
            // type later finds a null prefab and its CRM is closed.
            if (crmPrefab == null)
            {
                SelneTia.CyleBex.Core.Logging.Log.Warn(this, "Trying to register a null object as handler for Crms of target type {0}", targetType);
            }
            _crmPrefabs.Add(new KeyValuePair<Type, GameObject>(targetType, crmPrefab));
        }

        private GameObject FindCrmTargetPrefab(Type crmTargetType)
        {
            // With no match, Find returns a default pair whose Value is null, which
            // OnInitializeState treats as having no handler.
            return _crmPrefabs.Find(pair => pair.Key.IsAssignableFrom(crmTargetType)).Value;
        }

        /// <summary>
        /// Stays true unless OnInitializeState found a prefab; OnEnterState exits the state while
        /// it is true.
        /// </summary>
        private bool _shouldExit = true;

        public void OnInitializeState(SelneTia.CyleBex.Domain.Crm.ICrmItem crmItem)
        {
            SelneTia.CyleBex.Core.Logging.Log.Warn(null, "Handling CRM with target type {0}", crmItem.DeliveryMethod.Target);
            var targetType = crmItem.DeliveryMethod.Target.GetType();
            var prefab = FindCrmTargetPrefab(targetType);
            if (prefab == null)
            {
                SelneTia.CyleBex.Core.Logging.Log.Warn(this, "We don't have a CRM handler for {0}. Closing it immediately.", targetType);
                Locator.Get<Models.CrmModel>().CloseCrm();
                return;
            }
            _shouldExit = false;

            // Parented under the factory with worldPositionStays false, so the prefab keeps its
            // own local layout.
            var instantiatedCrmPrefab = Instantiate(prefab, transform, false);
            // Any GenericCrmPresenter subclass on the prefab root receives the item.
            instantiatedCrmPrefab.GetComponent<GenericCrmPresenter>().Initialize(crmItem);
            Locator.Get<Models.CrmModel>().ShownCrm();
        }

        public void OnEnterState()
        {
            if (_shouldExit)
            {
                Dispatch(StateMachineEvents.Triggers.ToExit);
            }
        }
    }
}
