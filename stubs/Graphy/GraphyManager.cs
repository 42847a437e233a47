// Stand-in for the Graphy package's manager: only the module state that the project names.
namespace Tayx.Graphy
{
    public class GraphyManager
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
    }
}
