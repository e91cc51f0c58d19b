namespace Selvinex.SMP
{
	public partial class ModuleParameter
	{
		/// <summary>
		/// Creates a parameter without value of a module configuration.
		/// </summary>
		/// <param name="descriptor">The description of the parameter.</param>
		/// <param name="configuration">The configuration the parameter belongs to (may be <b>null</b>).</param>
		public ModuleParameter(ParameterDescriptor descriptor, ModuleConfiguration configuration)
		{
			// No value is set here; descriptor and configuration are stored as given, including a
			// null configuration.
			Descriptor = descriptor;
			Configuration = configuration;
		}
	}
}
