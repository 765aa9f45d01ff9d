/*
 * Defines the interface for plugin calls by name and name checks.
 */
namespace ClassLib{
	public interface IRennedorPlugin {
		object Call(string name, params object[] args);
		bool Check(string name);
	}//class
}//ns
