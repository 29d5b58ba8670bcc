/*
 * Unity component with a string callback and empty start and stop reporting methods.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Payments.Impl 
{
	public class TransactionReporter : MonoBehaviour
	{
		public Action<string> UnfinishedTransactions;
	
		public void StartReporting ()
		{
		}

		public void StopReporting()
		{
		}
	}
}
