// Namespaces named in using lines of this assembly's files; nothing in them is used.
namespace CaldeRia.Foundation.Bitmain
{
}

namespace CaldeRia.Infrastructure.Algo
{
}

namespace CaldeRia.Infrastructure.Components.Devices
{
}

namespace CaldeRia.Infrastructure.Components.Optimizations
{
}

namespace CaldeRia.Infrastructure.Components.Projects
{
}

namespace CaldeRia.Infrastructure.Contracts.Algorithm
{
}

namespace CaldeRia.Infrastructure.Contracts.Enums
{
}

namespace CaldeRia.Infrastructure.Contracts.Profiles
{
}

namespace CaldeRia.Infrastructure.Contracts.Serialization
{
}

namespace CaldeRia.Infrastructure.Contracts.Tag
{
}

namespace CaldeRia.Infrastructure.Data.Clocking
{
}

namespace CaldeRia.Infrastructure.Definition
{
}

namespace CaldeRia.Infrastructure.Json
{
}

namespace CaldeRia.Infrastructure.Managers
{
}

namespace CaldeRia.Infrastructure.Queue
{
}

namespace CaldeRia.Infrastructure.Reports
{
}

namespace CaldeRia.Infrastructure.Shared.Helpers
{
}

namespace CaldeRia.Infrastructure.Utils
{
}

namespace CaldeRia.Localization.Dictionary
{
}

namespace GARVARO.Infrastructure.Financial
{
}

namespace GARVARO.Infrastructure.General
{
}
