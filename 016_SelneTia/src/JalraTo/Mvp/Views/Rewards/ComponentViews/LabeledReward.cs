/*
 * Reward view with a description text. Init finds a node by the name GetDescriptionLabelName
 * returns and keeps its Text. Subclasses change the name, or override the lookup to skip it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.Framework.Utilities.HierarchyTraversal;


namespace SelneTia.JalraTo.Mvp.Views.Rewards.ComponentViews
{
    public class LabeledReward : RewardComponentView
    {
        protected Text DescriptionLabel;

        public override void Init()
        {
            base.Init();
            EstablishDescriptionLabel();
        }

        protected virtual void EstablishDescriptionLabel()
        {
            // Throws when no node has the name. If the node exists but has no Text,
            // DescriptionLabel is left null and the later text assignment fails.
            Transform descNode = transform.Search(GetDescriptionLabelName());
            if (descNode == null)
            {
                throw new Exception(this + " could not find DescriptionLabel");
            }
            DescriptionLabel = descNode.GetComponent<Text>();
        }

        protected virtual string GetDescriptionLabelName()
        {
            return "Text_Description";
        }
    }
}
