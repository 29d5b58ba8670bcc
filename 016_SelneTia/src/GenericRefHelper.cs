using UnityEngine;

/// <summary>
/// Maps string ids to components, so code can find a part of an instantiated prefab by RefID.
/// </summary>
public class GenericRefHelper : MonoBehaviour 
{
    [System.Serializable]
    public class GenericRef
    {
        public string RefID;
        public Component Ref;
    }

    /// <summary>
    /// Searched in order; the first entry with a matching RefID and a non-null Ref wins.
    /// </summary>
    public GenericRef[] CompsRefArray;

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }
}
