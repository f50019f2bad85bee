// Namespaces the game imports that hold nothing it uses.
namespace Priderel.Core.Influence
{
}

namespace Priderel.Core.Exceptions
{
}

namespace Priderel.Core.Subcutaneous
{
}

namespace Priderel.Core.DataDefinitions
{
}

namespace Priderel.Core.QAssoc.QSimpleCondition
{
}

namespace Galdelio.Interfaces.Services
{
}
