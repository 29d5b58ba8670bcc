/*
 * Holds the named log channels that Debugger checks before writing, kept in a Unity asset created
 * from the Debugger/Config menu. A channel logs only when it is listed, its Active flag is set,
 * and DisableAllChannels is off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ChannelInfo
{
	public string Name;
	public bool Active;

	public ChannelInfo(string name)
	{
		this.Name = name;
		this.Active = true;
	}
}

[CreateAssetMenu(fileName = "DConfig", menuName = "Debugger/Config", order = 1)]
public class DebuggerConfig : ScriptableObject, IDebuggerConfig
{
	public bool DisableAllChannels;
	[SerializeField]
	private List<ChannelInfo> _cahnnels = new List<ChannelInfo>();

	/// <summary>
	/// ToArray builds a new array on each call, but its elements are the stored ChannelInfo
	/// objects, so changing Active on one changes the asset's data.
	/// </summary>
	public ChannelInfo[] Channels
	{
		get { return _cahnnels.ToArray(); }
	}

	public bool IsChannelActive(string channelName)
	{
		if (DisableAllChannels)
		{
			return false;
		}

		var channel = GetChannel(channelName);
		if (channel == null)
		{
			return false;
		}

		return channel.Active;
	}
	
	private ChannelInfo GetChannel(string channelName)
	{
		// String.CompareTo compares using the current culture, and the first match wins;
		// AddChannel keeps names unique.
		return _cahnnels.FirstOrDefault(channel => channel.Name.CompareTo(channelName) == 0);
	}

	public void AddChannel(string channelName)
	{
		// A name that is already listed is ignored. A new channel starts Active.
		if (GetChannel(channelName) == null)
		{
			var channel = new ChannelInfo(channelName);
			_cahnnels.Add(channel);
		}
	}

	public void RemoveChannel(string channelName)
	{
		var channel = GetChannel(channelName);
		
		if (GetChannel(channelName) != null)
		{
			_cahnnels.Remove(channel);
		}
	}
}
