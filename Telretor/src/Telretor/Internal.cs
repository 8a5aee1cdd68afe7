/*
 * Declares an empty Platform class that holds no members or state.
 */
namespace Telretor
{
	namespace Platform
	{
		public class Internal
		{

		}
	}
}
