using System.Windows;

namespace nChart
{
	public partial class App : Application
	{
	}
}
