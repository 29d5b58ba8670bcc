/*
 * Generic presenter that steps through a sequence of source items with one current item at a time,
 * exposing its neighbours both as items and as indices. Initialized delivers the init data, and
 * Close ends the presenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters 
{
	public interface IScrollerPresenter<TViewSourceDataType, TViewInitDataType>  
	{
        event Action<TViewInitDataType> Initialized;
        TViewInitDataType InitData { get; }
        
        IEnumerable<TViewSourceDataType> SourceItems { get; }
        int ItemsCount { get; }
        
        TViewSourceDataType CurrentItem { get; }
		TViewSourceDataType PreviousItem { get; }
		TViewSourceDataType NextItem { get; }

        /// <summary>
        /// Indices run alongside the item properties, so the current, previous and next index each
        /// match the item of the same name.
        /// </summary>
        int CurrentIndex { get; }
        int PreviousIndex { get; }
        int NextIndex { get; }

        void StepToNextItem();
		void StepToPreviousItem();

		void Close();
    }
}
