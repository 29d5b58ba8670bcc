/*
 * Serializable description of one event connection: a trigger name, from and to ids that default
 * to any state, and the script and asset paths. The script's short name is derived from its full
 * name.
 */
using SelneTia.Framework.SerializedObject;

[System.Serializable]
public class EventConnectionModel
{
    public const int AnyState = -1;
    public string Name = StateMachineEvents.Triggers.Back.ToString();
    public int FromId = AnyState;
    public int ToId = AnyState;

    public string ScriptFullName;
    public string ScriptPath;
    public string PrefabPath;

    public string Script
    {
        get { return GetScript(); }
    }

    public EventConnectionModel()
    {
        var applicationSettings = ApplicationSettings.LoadFromResources();

        ScriptFullName = applicationSettings.DefaultTransition;
    }

    public override string ToString()
    {
        return string.Format("Name: {0} Prefab: {1} Script: {2}", Name, PrefabPath, Script);
    }

    private string GetScript()
    {
        if (string.IsNullOrEmpty(ScriptFullName))
        {
            return null;
        }
        
        // Keeps the text after the last dot, so "A.B.Fade" gives "Fade", and a name without dots
        // is returned whole.
        string[] fullNameParts = ScriptFullName.Split(new [] { '.' });

        return fullNameParts[fullNameParts.Length - 1];
    }
}
