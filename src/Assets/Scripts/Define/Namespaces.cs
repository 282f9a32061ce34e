// using だけされていて型を持たない名前空間
namespace DB { }
namespace User { }
namespace FrameWork { }
namespace Cute { }
