/*
 * Extends the selected game configuration with error data and a settable ApplyRecover flag.
 */
using SelneTia.CyleBex.DataContracts;

public interface ISelectedGameConfigurationDecorator : ISelectedGameConfiguration, IErrorableData
{
  bool ApplyRecover { get; set; }
}
