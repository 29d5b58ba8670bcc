/*
 * Holds a payload together with the callback that sends it, and exposes a promise, created up
 * front, that receives the outcome of the send. Send may run once per object: IsSending is set on
 * the first call and any later call throws GameServerCallOrderException, unless IsSending is set
 * back to false through its public setter. The return-value form forwards the typed result to
 * PromiseWithReturnValue first and then resolves the untyped Promise.
 */
using SelneTia.Framework.Models.Game.Impl;
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Promises.Impl;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Models.Game.ServerQueue
{
	public class PendingRequest<T> : IPendingRequest
	{
		private readonly Func<PendingRequest<T>, IPromise> _requestSender;
		
		public PendingRequest(T payload, Func<PendingRequest<T>, IPromise> requestSender)
		{
			Payload = payload;
			Promise = new Promise();
			_requestSender = requestSender;
		}
		
		public IPromise Promise { get; private set; }
		public T Payload { get; private set; }
		public bool IsSending { get; set; }
		
		public void Send()
		{
			if (IsSending)
			{
				throw new GameServerCallOrderException();
			}
			
			// Set before the sender is invoked, so a Send made again from inside the callback also
			// throws.
			IsSending = true;
			
			_requestSender
				.Invoke(this)
				.Then(Promise.Dispatch)
				.Fail(Promise.ReportFail);
		}
	}

	public class PendingRequestWithReturnValue<T,TReturnValue> : IPendingRequest
	{
		private readonly Func<PendingRequestWithReturnValue<T,TReturnValue>, IPromise<TReturnValue>> _requestSender;
		
		public PendingRequestWithReturnValue(T payload, Func<PendingRequestWithReturnValue<T,TReturnValue>, IPromise<TReturnValue>> requestSender)
		{
			Payload = payload;
			Promise = new Promise();
			PromiseWithReturnValue = new Promise<TReturnValue>();
			_requestSender = requestSender;
		}
		
		public IPromise Promise { get; private set; }
		public IPromise<TReturnValue> PromiseWithReturnValue { get; private set; }
		public T Payload { get; private set; }
		public bool IsSending { get; set; }
		
		public void Send()
		{
			if (IsSending)
			{
				throw new GameServerCallOrderException();
			}
			
			IsSending = true;
			
			_requestSender
				.Invoke(this)
				.Then(PromiseWithReturnValue.Dispatch)
				.Then((TReturnValue output) =>
				{
					Promise.Dispatch();
				})
				.Fail(PromiseWithReturnValue.ReportFail)
				.Fail(Promise.ReportFail);
		}
	}
}
