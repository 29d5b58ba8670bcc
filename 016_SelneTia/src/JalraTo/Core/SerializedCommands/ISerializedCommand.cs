using System;

namespace SelneTia.JalraTo.Core.SerializedCommands
{
	/// <summary>
	/// One step set up in the inspector; it reports its end through the OnComplete callback.
	/// </summary>
	public interface ISerializedCommand
	{
		void Execute();
		void OnComplete(Action callback);
	}

	/// <summary>
	/// A step with something to clean up when its executor is destroyed.
	/// </summary>
	public interface IDestroyableSerializedCommand
	{
		void OnDestroy();
	}

	/// <summary>
	/// A step that reads models, handed the locator before it runs.
	/// </summary>
	public interface ISerializedCommandWithModelDependency
	{
		void SetModelsReferences(SelneTia.Framework.Mvp.IModelLocator modelLocator);
	}

	/// <summary>
	/// A component that holds serialized steps.
	/// </summary>
	public interface ICommandExecutor
	{
		System.Collections.Generic.IList<ISerializedCommand> GetCommands();
	}
}
