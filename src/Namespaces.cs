// Namespaces that CanvasMenu.cs (Dashers, GDD) and Player3Control.cs (config, base) import but take
// nothing from.
namespace Dashers { }
namespace GDD { }
namespace config { }
namespace @base { }
