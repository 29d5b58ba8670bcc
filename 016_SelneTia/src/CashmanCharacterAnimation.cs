/*
 * Loads the character prefab from the asset model, places a copy of it under a chosen
 * RectTransform, and then, for each non-empty controller path, loads a RuntimeAnimatorController
 * and assigns it to an Animator inside that copy. Every load is asynchronous through promises, so
 * the animators are set only when their load callbacks run, and each failure is logged with its
 * path. The public Play, SetTrigger and ResetTriggers methods drive the first Animator found in
 * the copy, so they need the prefab callback to have run first.
 */
using System;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Mvp.Models.Assets;
using UnityEngine;

public class CashmanCharacterAnimation : BasicViewBehaviour
{
    /// <summary>
    /// Assigned only in InstanciatePrefab, so calling the public methods before the prefab has
    /// loaded fails on null.
    /// </summary>
    private Animator CashmanAnimator = null;
    private Animator CashmanModelAnimator = null;
    /// <summary>
    /// The RefID looked for among the GenericRefHelper entries of the copy to find the model's
    /// Animator.
    /// </summary>
    private const string CashmanModelAnimatorRefID = "CashmanModel_Animator";
    private bool CashmanModelAnimatorFound = false;

    public string CashmanAnimControllerPath = string.Empty;
    public string CashmanModelAnimControllerPath = string.Empty;

    public RectTransform desiredParent;

    private void Awake()
    {
        // Starts the prefab load: InstanciatePrefab runs on success, and on failure the error is
        // only logged, with no retry.
        AssetModel
            .LoadAsset<UnityEngine.Object>("lobbyassets/CashmanCharacter")
            .Then(InstanciatePrefab)
            .Fail(FailToInstaciatePrefab);
    }

    private void InstanciatePrefab(UnityEngine.Object prefabToinstantiate)
    {
        // The loaded object must be a GameObject with a RectTransform; otherwise this line throws
        // on null.
        var prefab = (prefabToinstantiate as GameObject).GetComponent<RectTransform>();
        GameObject go = SelneTia.JalraTo.Mvp.Models.Assets.Instantiator.Instantiate(prefabToinstantiate) as GameObject;
        RectTransform rt = go.transform as RectTransform;

        // SetParent keeps the world position by default, which changes the local values, so the
        // lines below copy the prefab's own scale, position, size and anchors back onto the copy.
        rt.SetParent(desiredParent);
        rt.localScale = prefab.localScale;
        rt.localPosition = prefab.localPosition;
        rt.anchoredPosition = prefab.anchoredPosition;
        rt.sizeDelta = prefab.sizeDelta;
        rt.anchorMax = prefab.anchorMax;
        rt.anchorMin = prefab.anchorMin;

        go.name = prefabToinstantiate.name;

        CashmanAnimator = go.GetComponentInChildren<Animator>();

        //Load Animation Controller and instantiate it (We can't set assetbundles content directly)
        if (CashmanAnimControllerPath != string.Empty)
        {
            AssetModel
                .LoadAsset<RuntimeAnimatorController>(CashmanAnimControllerPath)
                .Then(InstantiateAnimator)
                .Fail(FailToInstantiateAnimator);
        }

        if (CashmanModelAnimControllerPath != string.Empty)
        {
            // The inner loop stops at the first entry with the matching RefID and a non-null Ref,
            // and the outer loop stops once one is found. The cast throws if that component is not
            // an Animator.
            GenericRefHelper[] genericRefs = go.GetComponentsInChildren<GenericRefHelper>();

            foreach (GenericRefHelper genericRef in genericRefs)
            {
                foreach (GenericRefHelper.GenericRef compRef in genericRef.CompsRefArray)
                {
                    if (compRef.RefID == CashmanModelAnimatorRefID && compRef.Ref != null)
                    {
                        CashmanModelAnimator = (Animator)compRef.Ref;
                        CashmanModelAnimatorFound = true;
                        break;
                    }
                }

                if (CashmanModelAnimatorFound)
                    break;
            }

            //Load Model Animation Controller and instantiate it (We can't set assetbundles content directly)
            if (CashmanModelAnimatorFound)
            {
                // With no matching entry, the model controller is never loaded and nothing is
                // logged.
                AssetModel
                    .LoadAsset<RuntimeAnimatorController>(CashmanModelAnimControllerPath)
                    .Then(InstantiateModelAnimator)
                    .Fail(FailToInsantiateModelAnimator);
            }
        }
    }

    //This code is here just in case the download of the asset fails
    private void FailToInstaciatePrefab(Exception ex)
    {
        SelneTia.CyleBex.Core.Logging.Log.Error("CashmanCharacterAnimation",
            "Error loading asset " + ex.Message);
    }

    private void InstantiateAnimator(RuntimeAnimatorController animController)
    {
        CashmanAnimator.runtimeAnimatorController = animController;
    }

    //This code is here just in case the download of the asset fails
    private void FailToInstantiateAnimator(Exception ex)
    {
        SelneTia.CyleBex.Core.Logging.Log.Error("CashmanCharacterAnimation",
            "Error loading asset at path " + CashmanAnimControllerPath + " " + ex.Message);
    }

    private void InstantiateModelAnimator(RuntimeAnimatorController animController)
    {
        CashmanModelAnimator.runtimeAnimatorController = animController;
    }

    //This code is here just in case the download of the asset fails
    private void FailToInsantiateModelAnimator(Exception ex)
    {
        SelneTia.CyleBex.Core.Logging.Log.Error("CashmanCharacterAnimation",
            "Error loading asset at path " + CashmanModelAnimControllerPath + " " + ex.Message);
    }

    public void PlayNodeInCashmanAnimator(string animatorStateName)
    {
        CashmanAnimator.Play(animatorStateName);
    }

    public void SetTriggerInCashmanAnimator(string triggerName)
    {
        CashmanAnimator.SetTrigger(triggerName);
    }

    public void ResetTriggersInCashmanAnimator()
    {
        // ResetTrigger(int) takes a parameter hash, so each trigger parameter is reset by its own hash.
        foreach (AnimatorControllerParameter param in CashmanAnimator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
                CashmanAnimator.ResetTrigger(param.nameHash);
        }
    }
}
