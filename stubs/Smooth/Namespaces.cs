// Stand-in for the Smooth.Foundations library: one marker type for each Smooth namespace the game imports
// without calling a type from it (a using directive needs the namespace to exist).

namespace Smooth.Algebra { public static class AlgebraNamespace { } }
namespace Smooth.Algebraic { public static class AlgebraicNamespace { } }
namespace Smooth.Collections { public static class CollectionsNamespace { } }
namespace Smooth.Compare { public static class CompareNamespace { } }
namespace Smooth.Pools { public static class PoolsNamespace { } }
namespace Smooth.Slipo { public static class SlipoNamespace { } }
