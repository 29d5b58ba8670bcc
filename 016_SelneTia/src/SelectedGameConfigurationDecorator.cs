/*
 * Wraps a selected game configuration and passes every member straight through to it, except
 * ApplyRecover. ApplyRecover is copied once at construction and can then change without touching
 * the wrapped object. Reads of the other members therefore see the wrapped object's current
 * values.
 */
using SelneTia.CyleBex.DataContracts;

public class SelectedGameConfigurationDecorator: ISelectedGameConfigurationDecorator
{
    /// <summary>
    /// Starts as the wrapped configuration's ApplyRecover; later changes to the wrapped object's
    /// value are not seen here.
    /// </summary>
    private bool _applyRecovery;

    public SelectedGameConfigurationDecorator( ISelectedGameConfiguration selectedGameConfiguration )
    {
        _applyRecovery = selectedGameConfiguration.ApplyRecover;
        SelectedGameConfiguration = selectedGameConfiguration;
    }

    /// <summary>
    /// Protected so subclasses can reach the wrapped object; within this class it is set only in
    /// the constructor.
    /// </summary>
    protected ISelectedGameConfiguration SelectedGameConfiguration{ get; private set; }

    #region IErrorableData
    public IError Error{ get { return SelectedGameConfiguration.Error; } }
    #endregion

    #region ISelectedGameConfiguration
    public bool ApplyRecover{ get{ return _applyRecovery; } set{ _applyRecovery = value; } }
    #endregion ISelectedGameConfiguration

    #region ISelectedGameConfiguration

    public System.Collections.Generic.ICollection<ICommonAsset> RequiredAssets{ get { return SelectedGameConfiguration.RequiredAssets; } }
    public string Id{ get{ return SelectedGameConfiguration.Id; } }
    public string GameId{ get{ return SelectedGameConfiguration.GameId; } }
    public string SwfRoot{ get{ return SelectedGameConfiguration.SwfRoot; } }
    public string SwfFile{ get{ return SelectedGameConfiguration.SwfFile; } }
    public string GameSession{ get{ return SelectedGameConfiguration.GameSession; } }
    public string GameSessionToken{ get{ return SelectedGameConfiguration.GameSessionToken; } }
    public string LoadingAssets{ get{ return SelectedGameConfiguration.LoadingAssets; } }
    public int Width{ get{ return SelectedGameConfiguration.Width; } }
    public int Height{ get{ return SelectedGameConfiguration.Height; } }
    public string LineOptions{ get{ return SelectedGameConfiguration.LineOptions; } }
    public string RtpVariant{ get{ return SelectedGameConfiguration.RtpVariant; } }
    /// <summary>
    /// This int token is what GameSession.SetConfiguration copies into its long Token.
    /// </summary>
    public int Token{ get{ return SelectedGameConfiguration.Token; } }
    public int RecoveryRetries{ get{ return SelectedGameConfiguration.RecoveryRetries; } }
    public IProvider Provider{ get{ return SelectedGameConfiguration.Provider; } }
    public ILoneStarData LoneStarData{ get{ return SelectedGameConfiguration.LoneStarData; } }
    #endregion ISelectedGameConfiguration
}
