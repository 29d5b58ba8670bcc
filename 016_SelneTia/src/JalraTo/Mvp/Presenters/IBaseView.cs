namespace JalraTo.MVP.Presenters
{
	/// <summary>
	/// A view that a PresenterBehaviour&lt;T&gt; finds on its own GameObject through the view's
	/// interface.
	/// </summary>
	public interface IBaseView
	{
	}
}
