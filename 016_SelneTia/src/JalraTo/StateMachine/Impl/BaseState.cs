/*
 * A state named after its StateModel's Name that also keeps the model itself, plus optional user
 * data.
 */
using System;

namespace SelneTia.JalraTo.StateMachine.Impl
{
    public class BaseState : State<string>
    {
        public readonly StateModel Model;

        public BaseState(StateModel model, Type userDataType, object userData) 
            : base( model.Name, userDataType, userData )
        {
            Model = model;
        }
    }
}
