/*
 * Single-method contract for handling UI rotation material through SetCenter.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    public interface IUIRotationMaterialManagement
    {

        void SetCenter();

    }
}
