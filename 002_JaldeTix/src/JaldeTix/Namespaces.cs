// Namespaces that some files import but that hold no type the code uses.
namespace JaldeTix.ExtentionsMethods { }
namespace Jaldetix.ExtentionsMethods { }
namespace JaldeTix.Infrastructure.Commands { }
namespace JaldeTix.Infrastructure.Constants { }
namespace JaldeTix.Infrastructure.Models.Store { }
namespace JaldeTix.Infrastructure.Services.MaxiErp { }
namespace JaldeTix.Models.CustomMaps { }
namespace JaldeTix.Models.Helpers { }
namespace JaldeTix.Models.Topics { }
namespace JaldeTix.Models.User.Login { }
namespace JaldeTix.Services.JaldetixServices { }
namespace JaldeTix.Services.MaxiErp { }
namespace JaldeTix.Views.Popups { }
