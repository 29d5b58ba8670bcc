/*
 * Runs serialized animation commands by id and can also load and instantiate a character prefab
 * under a configured parent. Initialization adds each enabled command to a lookup by id.
 * ExecuteCommand drops ids on the ignore list, looks the rest up and passes them to the base class
 * queue. When the character is required, Start loads the prefab through the asset model, replaces
 * its animator controllers, instantiates it and resolves CashmanInstantiated with the new object.
 */
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.SerializedCommands.Promises;
using SelneTia.JalraTo.Core.Util;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using UnityEngine;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Mvp.Models.Assets;

namespace SelneTia.JalraTo.Core.SerializedCommands.Animation
{
    using Debug = UnityEngine.Debug;
    [DisallowMultipleComponent]
    public class AnimationCommandExecutor : BaseCommandExecutor<AnimationCommandWrapper, string>
    {
        /// <summary>
        /// When this is false, Start loads nothing and reading CashmanInstantiated fails the
        /// promise.
        /// </summary>
        [SerializeField]
        private bool _requiresCashman;
        [SerializeField]
        private Transform _cashmanParent;

        [SerializeField]
        [AnimatorPath("Cashman UI Animation Controller")]
        private string _uiRuntimeAnimationControllerPath;

        [SerializeField]
        [AnimatorPath("Cashman Mesh Animation Controller")]
        private string _meshRuntimeAnimationControllerPath;

        private const string CashmanCharacterPath = "cashman_character/CashmanCharacter";
        /// <summary>
        /// Resolved with the instantiated character. It stays pending until the asset load
        /// completes.
        /// </summary>
        private readonly IPromise<GameObject> _cashmanInstantiated = new Promise<GameObject>();

        public IPromise<GameObject> CashmanInstantiated
        {
            get
            {
                // The Pending check leaves a promise that has already settled as it is.
                if (!_requiresCashman && _cashmanInstantiated.State == BasePromise.PromiseState.Pending)
                {
                    Debug.LogError("UICommandAnimator doesn't require cashman!", this);
                    _cashmanInstantiated.ReportFail(new System.Exception("UICommandAnimator doesn't require cashman!"));
                }
                return _cashmanInstantiated;
            }
        }

        [SerializeField]
        private List<string> _ignoredCommandIds;

        private readonly Dictionary<string, AnimationCommandWrapper> _commandsById = new Dictionary<string, AnimationCommandWrapper>();

        private void Start()
        {
            if (_requiresCashman)
            {
                CreateCashman();
            }
        }

        private void CreateCashman()
        {
            // InstantiateCashman runs only when the load succeeds. No failure handler is attached,
            // so a failed load leaves CashmanInstantiated pending.
            AssetModel.LoadAsset<GameObject>(CashmanCharacterPath, false, true)
                      .Then(InstantiateCashman);
        }

        private void InstantiateCashman(GameObject prefab)
        {
            //Copy default controllers
            var uiAnimator = prefab.GetComponent<Animator>();
            // First throws if no child identifier has the id "Cashman3DModel".
            var mechAnimator = prefab.GetComponentsInChildren<GameObjectIndentifier>(true)
                                       .First(identifier => identifier.GameObjectIdentifier == "Cashman3DModel")
                                       .GetComponent<Animator>();
            // The prefab's current controllers are saved here so they can be put back on the
            // prefab after the instance is created.
            RuntimeAnimatorController uiAnimatorDefaultAnimator = uiAnimator.runtimeAnimatorController;
            RuntimeAnimatorController mechAnimatorDefaultAnimator = mechAnimator.runtimeAnimatorController;

            //Replace controllers
            new LoadAndReplaceRuntimeAnimationControllerPromise(AssetModel, uiAnimator, _uiRuntimeAnimationControllerPath).Load();
            new LoadAndReplaceRuntimeAnimationControllerPromise(AssetModel, mechAnimator, _meshRuntimeAnimationControllerPath).Load();

            var cashman = Instantiator.Instantiate<GameObject>(prefab, _cashmanParent, false);

            //Restore default controllers (for some reason the prefab modifies)
            uiAnimator.runtimeAnimatorController = uiAnimatorDefaultAnimator;
            mechAnimator.runtimeAnimatorController = mechAnimatorDefaultAnimator;
            _cashmanInstantiated.Dispatch(cashman);
        }

        protected override void InitializeCommand(AnimationCommandWrapper command)
        {
            // Disabled commands never enter the lookup, so executing their id later throws the
            // no-command exception below.
            if (command.Enabled)
            {
                try
                {
                    command.SetModelsReferences(Locator);
                }
                catch (System.Exception e)
                {
                    throw e;
                }
                
                command.GameObjectName = gameObject.name;
                // Dictionary.Add throws on a duplicate id, so two enabled commands with the same
                // id stop the Awake loop at the second one.
                _commandsById.Add(command.Id, command);
            }
            else
            {
                Debug.LogWarningFormat("Animation command {0} is disabled", command.Id);
            }
        }

        public override void ExecuteCommand(string commandId)
        {
            // Ignored ids return before the lookup, so they are dropped even if no command has
            // that id. The warning is logged only when the debug console is enabled.
            if (_ignoredCommandIds.Contains(commandId))
            {
                if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
                {
                    Log.Warn(this, "{0} is ignoring Animation Command Id: {1}", gameObject.name, commandId);
                }
                return;
            }

            // A found command runs at once, or waits in the base class queue if another command is
            // still running.
            if (_commandsById.TryGetValue(commandId, out AnimationCommandWrapper command))
            {
                ExecuteOrQueueCommand(command);
            }
            else
            {
                throw new System.Exception(string.Format("Animation Command Executor exception: No command with id {0}", commandId));
            }
        }
    }
}
