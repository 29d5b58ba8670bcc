/*
 * Polls registered progress items on a timer through one shared coroutine in the download group.
 * Add and Remove ignore duplicates and missing items and then call Setup. Setup starts the loop
 * only when none is running and the list is not empty. The loop checks every item each Interval
 * seconds and stops itself after a wait that finds the list empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;
using UnityEngine;


namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
public class ProgressReportChecker
{
    /// <summary>
    /// Seconds between checks, read before each wait, so a change applies from the next cycle.
    /// </summary>
    public float Interval = 0.5f;
    private bool _active;
    private static ProgressReportChecker _instance;
    private List<ICheckProgress> _items = new List<ICheckProgress>();

    public ProgressReportChecker()
    {
    }

    /// <summary>
    /// Created on first read; the constructor stays public, so any other instance runs its own
    /// loop.
    /// </summary>
    public static ProgressReportChecker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProgressReportChecker();
            }
            return _instance;
        }
    }

    public void Add(ICheckProgress item)
    {
        if (!_items.Contains(item))
        {
            _items.Add(item);
            Setup();
        }
    }

    public void Remove(ICheckProgress item)
    {
        if (_items.Contains(item))
        {
            _items.Remove(item);
            Setup();
        }
    }

    private void Setup()
    {
        if (!_active)
        {
            if (_items.Count > 0)
            {
                _active = true;
                CoroutineScheduler.Instance.RunCoroutine(ProgressLoop(), CoroutineScheduler.CoroutineGroupType.Download);
            }
        }
        else if (_items.Count == 0)
        {
            // The running loop clears the flag itself once it finds the list empty after its wait,
            // so adding again before then reuses that loop.
        }
    }

    private IEnumerator ProgressLoop()
    {
        while (_active)
        {
            yield return new WaitForSeconds(Interval);
            if (_items.Count == 0)
            {
                _active = false;
                break;
            }
            // Iterate over a snapshot so Add or Remove called from inside CheckProgress is safe.
            foreach (var checkProgress in _items.ToList())
            {
                // Add accepts null, so null entries are skipped here.
                if (checkProgress != null)
                {
                    checkProgress.CheckProgress();
                }
                
            }
        }
    }
}
}
