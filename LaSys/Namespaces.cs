namespace LaSys.Graphics { }
namespace LaSys.Component { }
namespace LaSys.Control { }
namespace LaSys.Controller { }
namespace LaSys.Modifier { }
namespace LaSys.UtilLib { }
namespace LaSys.Draw3D { }
