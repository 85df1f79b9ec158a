// Namespaces that using lines name while no type of them is used: each needs a type to exist.
namespace lib.service.impl { internal class NamespaceMarker { } }
namespace lib.report { internal class NamespaceMarker { } }
namespace lib.query { internal class NamespaceMarker { } }
namespace lib.util.bcan { internal class NamespaceMarker { } }
namespace lib.Helper { internal class NamespaceMarker { } }
namespace lib.business { internal class NamespaceMarker { } }
namespace lib.control { internal class NamespaceMarker { } }
namespace lib.ui.sql { internal class NamespaceMarker { } }
