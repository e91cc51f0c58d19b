/*
 * Contract for objects that accept a TimeEvent through OnEvent.
 */
namespace Selvinex.Common
{
	internal interface IListener
	{
		void OnEvent(TimeEvent e);
	}
}
