// Stands in for the Android Java plugin com.telbetor.promotion.Unity3d.Unity3dHelper (the studio's cross-promotion).

namespace com.telbetor.promotion.Unity3d
{
	public class Unity3dHelper
	{
		public static void showPromotion()
		{
		}
	}
}
