/*
 * String-keyed state whose name comes from its StateModel, which it also keeps in Model for later
 * reads.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace SelneTia.Framework.StateMachine.Impl
{
    public class BaseState : State<string>
    {
        public readonly StateModel Model;

        public BaseState(StateModel model, Type userDataType, Object userData) : base(model.Name, userDataType, userData)
        {
            Model = model;
        }
    }
}
