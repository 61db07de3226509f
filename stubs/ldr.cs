// Plain stand-in for the loader of hidden resources that InitializeComponent calls last. It
// decodes and reads nothing: the form keeps the texts that InitializeComponent gives it.
namespace ldr
{
	public static class d
	{
		public static void load_resources(System.Windows.Forms.Form oForm)
		{
		}
	}
}
