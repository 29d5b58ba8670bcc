/*
 * Adds an OnGameDestroyed event, with no arguments, to the game model.
 */
using System;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;

namespace JalraTo.Mvp.Models.GDK
{
  public interface ICashmanGdkModel : IGdkModel, IModel
  {
    event Action OnGameDestroyed;
  }
}
