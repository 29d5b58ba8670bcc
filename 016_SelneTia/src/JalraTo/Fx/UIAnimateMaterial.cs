/*
 * Each frame, copies value into the named float property of the sibling Image's material, so
 * changes to value reach the material continuously.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Fx
{
    public class UIAnimateMaterial : MonoBehaviour
    {
        public string floatname = "_ShinePos";
        public float value;
        private Material mat;

        void Start()
        {
            mat = GetComponent<Image>().material;
        }

        void Update()
        {
            mat.SetFloat(floatname, value);
        }
    }
}
