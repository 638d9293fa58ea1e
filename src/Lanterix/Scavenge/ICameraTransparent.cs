/*
 * Contract for objects that can switch themselves to a transparent appearance.
 */
namespace RG.Lanterix.Scavenge
{
	public interface ICameraTransparent {
		
		void SetTransparent();
	}
}
