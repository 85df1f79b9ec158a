// Namespaces that the views' using lines name and that hold none of the types they use.
namespace obmeno.bget { internal class ClientNamespace { } }
namespace obmeno.business { internal class ClientNamespace { } }
namespace obmeno.component { internal class ClientNamespace { } }
namespace obmeno.data { internal class ClientNamespace { } }
