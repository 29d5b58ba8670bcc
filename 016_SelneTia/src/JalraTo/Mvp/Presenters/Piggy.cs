/*
 * Groups the pig's particle system, PiggyData, two materials and a tap effect prefab into one
 * serializable block for the detail view. The view calls it on each tap to replay the particle
 * system at the hit point and to spawn a separate tap effect. It also calls it on level or flash
 * changes, which are forwarded to PiggyData together with both the body and hat materials, so the
 * two always change as a pair.
 */
using System;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.StateMachine;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Core.SerializedCommands.Animation;
using Type = System.Type;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    [Serializable]
    public class Piggy
    {
        [SerializeField]
        ParticleSystem _piggyParticles;
        [SerializeField]
        PiggyData _piggyData;
        [SerializeField]
        Material _pigMaterial;
        [SerializeField]
        Material _pigHatMaterial;
        [SerializeField]
        GameObject _touchParticlesEffect; 

        public Material PigMaterial { get { return _pigMaterial; } }
        public Material PigHatMaterial { get { return _pigHatMaterial; } }
        public PiggyData PiggyData { get { return _piggyData; } }
        public ParticleSystem PiggyParticles { get { return _piggyParticles; } }


        public void ActivateParticles(RaycastHit hit)
        {
            // The same particle system is reused: it is moved under the hit object's parent and
            // cleared before playing, so each new tap restarts it at the new point.
            PiggyParticles.transform.parent = hit.transform.parent;
            PiggyParticles.transform.position = hit.point;
            PiggyParticles.Clear();
            PiggyParticles.Play();
        }

        public GameObject InstantiateTapParticles(RaycastHit hit)
        {
            GameObject go = Instantiator.Instantiate(_touchParticlesEffect);
            // Depth is fixed at 30 whatever the hit depth; the caller owns the returned object and
            // must destroy it.
            go.transform.position = new Vector3(hit.point.x, hit.point.y, 30);

            return go;
        }
        public void SetLevel(int level)
        {
            _piggyData.SetPigLevel(level, _pigMaterial, _pigHatMaterial);
        }

        public void SetOffset(int level, float lerpOffset)
        {
            _piggyData.SetOffset(level, _pigMaterial, _pigHatMaterial, lerpOffset);
        }

        /// <summary>
        /// Forwards to the same PiggyData.SetOffset as SetOffset, with the offset defaulting to
        /// zero.
        /// </summary>
        public void SetMultiplicatorOffset(int level, float lerpOffset = 0.0f)
        {
            _piggyData.SetOffset(level, _pigMaterial, _pigHatMaterial, lerpOffset);
        }
    }
}
