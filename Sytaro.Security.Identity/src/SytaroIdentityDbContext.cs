using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using System.Data.SqlClient;

namespace Sytaro.Security.Identity {
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Configuration;
    using System.Data.Entity.Infrastructure.Annotations;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Runtime.Serialization;
    using System.Security.Claims;
    using System.Threading.Tasks;
    using Sytaro.Core.Contracts;

    // SytaroIdentityDbContext: Main Sytaro DbContext, derived from
    // IdentityDbContext. By default this DbContext uses the connection string
    // named "SytaroIdentityDbContext".
    // This context uses the custom operator users, roles, logins and claims
    // of the Sytaro.Security.Identity namespace.
    public class SytaroIdentityDbContext : Microsoft.AspNet.Identity.EntityFramework.IdentityDbContext<OperatorUser, OperatorRole, int,
        OperatorUserLogin, OperatorUserRole, OperatorUserClaim> {
        // Tracks whether the database has been successfully initialized
        public static bool Initialized { get; private set; }
        
        // Constructor with connection string parameter
        public SytaroIdentityDbContext(string connString)
                : base(connString) {
        }

        // Default constructor using named connection string
        public SytaroIdentityDbContext()
                : base("SytaroIdentityDbContext") {
        }

        // Static constructor to initialize database
        static SytaroIdentityDbContext() {
            // Registering the initializer before the first context is built makes Initialize below
            // run CreateDatabaseIfNotExists, whose Seed builds the master organization, the
            // administrator role and the first account.
            System.Data.Entity.Database.SetInitializer<SytaroIdentityDbContext>(new SytaroIdentityDbInitializer());

            // Initialize the database once at startup
            try {
                // This runs once per AppDomain, on first touch of the type. Only a SqlException is
                // caught; any other failure here surfaces as a TypeInitializationException and
                // leaves the type unusable for the rest of the process.
                using (var ctx = new SytaroIdentityDbContext()) {
                    // Ensure the database and table exist
                    ctx.Database.Initialize(force: true);

                    // Mark as successfully initialized
                    Initialized = true;
                }
            } catch (SqlException ex) {
                // Log any initialization errors that occur
                Console.WriteLine("SytaroIdentityDbContext - Error connecting to SQL");
                // On a SQL failure Initialized stays false and the type still loads, so callers
                // must check Initialized rather than assume the schema exists.
                Console.WriteLine(ex.Message);
            }
        }

        // Factory method to create context instance
        public static SytaroIdentityDbContext Create() {
            return new SytaroIdentityDbContext();
        }

        // DbSet for OperatorRoleClaims
        public DbSet<OperatorRoleClaim> OperatorRoleClaims { get; set; }

        // DbSet for OperatorOrganizations
        public DbSet<OperatorOrganization> OperatorOrganizations { get; set; }

        // DbSet for OrganizationOperatorUsers
        public DbSet<OrganizationOperatorUser> OrganizationOperatorUsers { get; set; }


        protected override void OnModelCreating(DbModelBuilder modelBuilder) {
            base.OnModelCreating(modelBuilder);
            
            // Ignore all ExtensionDataObject class in models (which is used for serialization).
            modelBuilder.Ignore<ExtensionDataObject>();
            modelBuilder.Ignore<IIdentifiableEntity>();
            
            // Map the identity classes to their tables
            modelBuilder.Entity<OperatorUser>().ToTable("OperatorUsers");
            modelBuilder.Entity<OperatorRole>().ToTable("OperatorRoles");
            modelBuilder.Entity<OperatorUserRole>().ToTable("OperatorUserRoles");
            modelBuilder.Entity<OperatorUserLogin>().ToTable("OperatorUserLogins");
            modelBuilder.Entity<OperatorUserClaim>().ToTable("OperatorUserClaims");
            modelBuilder.Entity<OperatorRoleClaim>().ToTable("OperatorRoleClaims");
            modelBuilder.Entity<OperatorOrganization>().ToTable("OperatorOrganizations");
            modelBuilder.Entity<OrganizationOperatorUser>().ToTable("OrganizationOperatorUsers");

            // OperatorOrganization Configuration
            modelBuilder.Entity<OperatorOrganization>()
                .HasKey(e => e.OperatorOrganizationId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName)
                .Ignore(e => e.ItemGuid)
                .Property(x => x.OperatorOrganizationGuid)
                    .HasColumnAnnotation(IndexAnnotation.AnnotationName, new IndexAnnotation(
                        new IndexAttribute("IX_OperatorOrganizationGuid", 1) { IsUnique = true }));
            
            modelBuilder.Entity<OperatorOrganization>()
                .HasMany(x => x.Children)
                .WithOptional(x => x.Parent)
                .HasForeignKey(x => x.ParentId);

            // OrganizationOperatorUser Configuration
            modelBuilder.Entity<OrganizationOperatorUser>()
                .HasKey(e => e.OrganizationOperatorUserId)
                .Ignore(e => e.EntityId)
                .Ignore(e => e.EntityName);
        }

        /// <summary>
        /// Creates or updates the master organization, the required roles,
        /// the initial administrator and the organization memberships of all users.
        /// </summary>
        internal static void CreateMasterOrganization(SytaroIdentityDbContext context) {
            // The master organization is located by IsMaster, not by Guid, so a master row with a
            // different Guid is corrected below rather than duplicated. If several rows have
            // IsMaster set, only the first one returned is used.
            OperatorOrganization masterOrganization = context.OperatorOrganizations.FirstOrDefault(x => x.IsMaster == true);

            System.DateTime utcNow = System.DateTime.UtcNow;
            // The three branches are exclusive: a wrong Guid is fixed first, and a stale name is
            // only refreshed on a later run once the Guid already matches.
            if (masterOrganization == null) {
                masterOrganization = new OperatorOrganization();
                masterOrganization.OperatorOrganizationGuid = SytaroConstants.MasterOrganizationGuid;
                // The name comes from the current UI culture, so running the seed under another
                // culture rewrites the stored name through the branch at line 144.
                masterOrganization.Name = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
                masterOrganization.IsMaster = true;
                masterOrganization.Level = 0;
                masterOrganization.CreatedDateTime = utcNow;
                masterOrganization.LastUpdateDateTime = utcNow;
                masterOrganization.ModifiedDateTime = utcNow;
                context.OperatorOrganizations.Add(masterOrganization);
                context.SaveChanges();

            } else if(masterOrganization.OperatorOrganizationGuid != SytaroConstants.MasterOrganizationGuid) {
                masterOrganization.OperatorOrganizationGuid = SytaroConstants.MasterOrganizationGuid;
                masterOrganization.LastUpdateDateTime = utcNow;
                masterOrganization.ModifiedDateTime = utcNow;
                context.SaveChanges();

            } else if (masterOrganization.Name != Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture)) {
                masterOrganization.Name = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Organization_Master", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
                masterOrganization.LastUpdateDateTime = utcNow;
                masterOrganization.ModifiedDateTime = utcNow;
                context.SaveChanges();
            }

            // Create a State Manager instance for the default manager to use.
            OperatorUserStore store = new OperatorUserStore(context);
            OperatorRoleStore roleStore = new OperatorRoleStore(context);

            // Instantiate a new UserManager with the UserStore.
            OperatorUserManager userManager = new OperatorUserManager(store);
            OperatorRoleManager roleManager = new OperatorRoleManager(roleStore);

            List<string> requiredRoles = new List<string>();
            requiredRoles.Add("SytaroAdministrator");

            // Roles that already exist are overwritten with the required values each run, so
            // manual edits to DisplayName, CodeName or organization on these roles do not survive
            // startup.
            foreach (string roleToAdd in requiredRoles) {
                OperatorRole foundRole = roleManager.FindByName(roleToAdd);
                if (foundRole != null) {
                    // Update the role.
                    foundRole.DisplayName = roleToAdd;
                    foundRole.Name = roleToAdd;
                    foundRole.CodeName = roleToAdd;
                    foundRole.OrganizationGuid = masterOrganization.OperatorOrganizationGuid;
                    // EntityId is ignored by the model, so this stores whatever EntityId returns
                    // on the loaded organization; the repair loop below uses
                    // OperatorOrganizationId instead.
                    foundRole.OperatorOrganizationId = masterOrganization.EntityId;
                    roleManager.Update(foundRole);
                }
                else {
                    // Create the role if it does not exist yet.
                    if (roleManager.FindByName(roleToAdd) == null) {
                        // Create the role.
                        foundRole = new OperatorRole();
                        foundRole.DisplayName = roleToAdd;
                        foundRole.Name = roleToAdd;
                        foundRole.CodeName = roleToAdd;
                        foundRole.OrganizationGuid = masterOrganization.OperatorOrganizationGuid;
                        foundRole.OperatorOrganizationId = masterOrganization.EntityId;
                        roleManager.Create(foundRole);
                    }
                }
            }

            // Find any roles not in the required list which are not tied to an organization.
            var possibleMasterRoles = roleManager.Roles.Where(x => requiredRoles.Contains(x.CodeName) == false);

            // Names are collected first and updated in a second loop so the role query is not
            // still being read while updates are saved.
            var badRolesList = new System.Collections.Generic.List<string>();

            // Move any other roles to the new master organization (!)
            foreach (var possibleRole in possibleMasterRoles) {
                // Collect roles without an organization.
                if ((possibleRole.OperatorOrganizationId.HasValue == false) ||
                    (possibleRole.OrganizationGuid == default(Guid)))
                    badRolesList.Add(possibleRole.Name);
            }

            // Each orphaned role is attached to the master organization, and its CodeName and
            // DisplayName are reset to its Name, discarding any earlier values.
            foreach (var roleNameToAdd in badRolesList) {
                OperatorRole foundRole = roleManager.FindByName(roleNameToAdd);
                foundRole.OperatorOrganizationId = masterOrganization.OperatorOrganizationId;
                foundRole.OrganizationGuid = masterOrganization.OperatorOrganizationGuid;
                foundRole.CodeName = foundRole.Name;
                foundRole.DisplayName = foundRole.Name;
                foundRole.Name = foundRole.Name;
                roleManager.Update(foundRole);
            }

            // Check default User.
            List<OperatorUser> allUsers = userManager.Users.ToList();

            // The first administrator is created only when the user table is completely empty;
            // once any user exists this block never runs again.
            if (allUsers.Count == 0) {
                // Used if running for first time
                // Create initial Admin user.
                string username = "Administrator";
                string userPassword = "sytaro";

                OperatorUser operatorUser = new OperatorUser() { UserName = username };
                // The IdentityResult is not checked. If Create fails, for example because a
                // password validator rejects the value, FindByName returns null and AddToRole
                // throws on user.Id.
                userManager.Create(operatorUser, userPassword);

                // This relies on the required-role loop above having already created the
                // SytaroAdministrator role.
                OperatorRole role = roleManager.FindByName("SytaroAdministrator");
                OperatorUser user = userManager.FindByName("Administrator");

                // Add the user to the admin role.
                userManager.AddToRole(user.Id, role.Name);
            }

            // The list is reloaded so the administrator created just above also gets a membership.
            allUsers = userManager.Users.ToList();

            // Ensure ALL users are in the master organization.
            foreach (var user in allUsers) {
                // OperatorOrganizations/OrganizationOperatorUser
                List<OrganizationOperatorUser> organizationOperatorUsers = context.OrganizationOperatorUsers.Where(x => x.OperatorUserId == user.Id).ToList();
                // A user who already belongs to any organization is left alone; only users with no
                // membership row are added to the master organization. SaveChanges runs once per
                // added user.
                if (organizationOperatorUsers.Count == 0) {
                    OrganizationOperatorUser organizationOperatorUser = new OrganizationOperatorUser();
                    organizationOperatorUser.OperatorUserId = user.Id;
                    organizationOperatorUser.OperatorOrganizationId = masterOrganization.EntityId;
                    context.OrganizationOperatorUsers.Add(organizationOperatorUser);
                    context.SaveChanges();
                }

            }
        }
    }

    // SytaroIdentityDbInitializer: Main Sytaro DbContext Initializer,
    // creates the database if it does not exist and seeds the master
    // organization, the default roles and users.
    public class SytaroIdentityDbInitializer : CreateDatabaseIfNotExists<SytaroIdentityDbContext> {
        // Specify the database entities initialization
        protected override void Seed(SytaroIdentityDbContext context) {
            // Blocking with Wait is harmless here because the awaited method completes
            // synchronously.
            InitializeIdentityForEF(context).Wait();

            // roleStore and roleManager are not used by the rest of Seed.
            OperatorRoleStore roleStore = new OperatorRoleStore(context);
            OperatorRoleManager roleManager = new OperatorRoleManager(roleStore);

            // Ensure the default administrator role assignment exists.
            AdminRoleUtility.EnsureDefaultAdminRoleAssignment();

            // The base Seed of CreateDatabaseIfNotExists does nothing, so calling it last changes
            // no data.
            base.Seed(context);
        }

        // Initialize default user and roles
        public static async Task InitializeIdentityForEF(SytaroIdentityDbContext context) {
            // Declared async but it never awaits, so it runs synchronously and returns a completed
            // task.
            SytaroIdentityDbContext.CreateMasterOrganization(context);
        }
    }

    // SytaroPasswordValidator: Validates passwords of operator users
    // against the configured password policy.
    public class SytaroPasswordValidator : Microsoft.AspNet.Identity.PasswordValidator {

        // Called when a password is being set to validate that the password meets password policies.
        public override async Task<IdentityResult> ValidateAsync(string password) {
            List<string> errors = new List<string>();

            // A null or empty password is rejected before the policy is read, so none of the rules
            // below ever see null.
            if(string.IsNullOrEmpty(password)) {
                errors.Add("Password is required");
                return IdentityResult.Failed(errors.ToArray());
            }

            try {
                // CurrentSettings never returns null because the getter falls back to defaults;
                // the null check below is only a guard.
                var settings = PasswordPolicyConfiguration.CurrentSettings;
                
                if(settings == null) {
                    // Fall back to default validation if no settings are found.
                    return await base.ValidateAsync(password);
                }

                // Check length constraints.
                if(password.Length < settings.MinimumLength) {
                    errors.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "Password must be at least {0} characters", settings.MinimumLength));
                }

                if(password.Length > settings.MaximumLength) {
                    errors.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        "Password cannot exceed {0} characters", settings.MaximumLength));
                }

                // Check character requirements.
                if(settings.RequireLowercase && !password.Any(char.IsLower)) {
                    errors.Add("Password must contain at least one lowercase letter");
                }

                if(settings.RequireUppercase && !password.Any(char.IsUpper)) {
                    errors.Add("Password must contain at least one uppercase letter");
                }

                if(settings.RequireDigit && !password.Any(char.IsDigit)) {
                    errors.Add("Password must contain at least one digit");
                }

                // A password made only of letters and digits fails this rule; any space, symbol or
                // punctuation mark satisfies it.
                if(settings.RequireNonLetterOrDigit && password.All(char.IsLetterOrDigit)) {
                    errors.Add("Password must contain at least one special character");
                }

                // Check minimum unique characters.
                if(settings.MinimumUniqueCharacters > 0) {
                    // The count is case-sensitive and by UTF-16 code unit. For example "aaAA1!"
                    // has 4 distinct characters, which meets the default minimum of 3.
                    var uniqueChars = password.Distinct().Count();
                    if(uniqueChars < settings.MinimumUniqueCharacters) {
                        errors.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "Password must contain at least {0} unique characters",
                            settings.MinimumUniqueCharacters));
                    }
                }

                // Check banned characters.
                if(!string.IsNullOrEmpty(settings.BannedCharacters)) {
                    var bannedCharsFound = password.Where(c => settings.BannedCharacters.Contains(c)).Distinct().ToList();
                    if(bannedCharsFound.Any()) {
                        errors.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            "Password contains banned characters: {0}",
                            string.Join(", ", bannedCharsFound)));
                    }
                }

                // Check banned words list.
                if(settings.PasswordBannedWordsList != null && settings.PasswordBannedWordsList.Any()) {
                    // The password and each banned word are both lowercased with the current
                    // culture, so the match ignores case. Blank entries in the list are skipped.
                    var passwordLower = password.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                    var foundBannedWords = settings.PasswordBannedWordsList
                        .Where(word => !string.IsNullOrWhiteSpace(word) &&
                            passwordLower.Contains(word.ToLower(System.Globalization.CultureInfo.CurrentCulture)))
                        .ToList();

                    if(foundBannedWords.Any()) {
                        errors.Add("Password contains banned words or patterns");
                    }
                }

                return errors.Any() ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success;
            }
            catch(Exception) {
                // Fall back to default validation If there's an error accessing settings
                return await base.ValidateAsync(password);
            }
        }

        // Enhanced method to validate password with user context
        public async Task<IdentityResult> ValidateWithUserContextAsync(string password, OperatorUser user) {
            // First run base validation
            var baseResult = await ValidateAsync(password);
            if(!baseResult.Succeeded) {
                return baseResult;
            }

            if(user == null) {
                return baseResult;
            }

            List<string> errors = new List<string>();

            try {
                var settings = PasswordPolicyConfiguration.CurrentSettings;
                
                if(settings == null) {
                    return baseResult;
                }

                // Check operator username in password
                if(settings.PreventOperatorUsernameInPassword && !string.IsNullOrWhiteSpace(user.UserName)) {
                    var passwordLower = password.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                    var usernameLower = user.UserName.ToLower(System.Globalization.CultureInfo.CurrentCulture);

                    if(passwordLower.Contains(usernameLower)) {
                        errors.Add("Password cannot contain your username");
                    }
                }

                // Check operator name in password
                if(settings.PreventOperatorNameInPassword) {
                    var passwordLower = password.ToLower(System.Globalization.CultureInfo.CurrentCulture);

                    if(!string.IsNullOrWhiteSpace(user.FirstName)) {
                        var firstNameLower = user.FirstName.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                        // Names shorter than 3 characters are ignored. For example first name "Al"
                        // never blocks a password, while "Ann" blocks "ANNxyz1!".
                        if(firstNameLower.Length >= 3 && passwordLower.Contains(firstNameLower)) {
                            errors.Add("Password cannot contain your first name");
                        }
                    }

                    if(!string.IsNullOrWhiteSpace(user.LastName)) {
                        var lastNameLower = user.LastName.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                        if(lastNameLower.Length >= 3 && passwordLower.Contains(lastNameLower)) {
                            errors.Add("Password cannot contain your last name");
                        }
                    }
                }

                return errors.Any() ? IdentityResult.Failed(errors.ToArray()) : IdentityResult.Success;
            }
            catch(Exception) {
                // Return base result if there's an error accessing settings.
                return baseResult;
            }
        }
    }

    // PasswordPolicyConfiguration: Singleton class to manage password policy settings lookup for the application
    public static class PasswordPolicyConfiguration {
        /// <summary>
        /// A null value here means the defaults apply; assigning null restores them.
        /// </summary>
        private static PasswordPolicySettings _currentSettings;
        private static readonly object _lockObject = new object();

        public static PasswordPolicySettings CurrentSettings {
            get {
                lock(_lockObject) {
                    // A new default object is built on every read, so changing a returned default
                    // instance affects only that caller's copy.
                    return _currentSettings ?? GetDefaultSettings();
                }
            }
            set {
                lock(_lockObject) {
                    _currentSettings = value;
                }
            }
        }

        private static PasswordPolicySettings GetDefaultSettings() {
            return new PasswordPolicySettings {
                MinimumUniqueCharacters = 3,
                MinimumLength = 8,
                MaximumLength = 128,
                RequireLowercase = true,
                RequireUppercase = true,
                RequireDigit = true,
                RequireNonLetterOrDigit = true,
                BannedCharacters = "",
                PreventOperatorNameInPassword = true,
                PreventOperatorUsernameInPassword = true,
                PasswordBannedWordsList = new List<string>(),
                HashAlgorithm = "Argon2id",
                Argon2MemoryCost = 65536,
                Argon2Iterations = 4,
                Argon2Parallelism = 2,
                AutoRehashLegacyPasswords = true
            };
        }
    }

    // PasswordPolicySettings: User preferences for password requirements and validation rules.
    public class PasswordPolicySettings {
        public int MinimumUniqueCharacters { get; set; }

        public int MinimumLength { get; set; }
        public int MaximumLength { get; set; }
        public bool RequireLowercase { get; set; }
        public bool RequireUppercase { get; set; }
        public bool RequireDigit { get; set; }
        public bool RequireNonLetterOrDigit { get; set; }
        public string BannedCharacters { get; set; }
        public bool PreventOperatorNameInPassword { get; set; }
        public bool PreventOperatorUsernameInPassword { get; set; }
        public List<string> PasswordBannedWordsList { get; set; }
        
        // Password Hashing Options
        public string HashAlgorithm { get; set; } // "Argon2id" or "PBKDF2" (for legacy support)
        /// <summary>
        /// Hashing fields are not read by the validator; they only carry values for other code.
        /// </summary>
        public int Argon2MemoryCost { get; set; } // Memory in KB
        public int Argon2Iterations { get; set; } // Time cost
        public int Argon2Parallelism { get; set; } // Threads
        public bool AutoRehashLegacyPasswords { get; set; } // Auto-rehash on successful login
        
        // Session Settings
        public bool EnableSessionExpiration { get; set; }
        public int SessionExpirationMinutes { get; set; }

        public PasswordPolicySettings() {
        }
    }

    // OperatorUser: Derived class from Microsoft.AspNet.Identity.EntityFramework
    // Integrated into Sytaro.Security.Identity.SytaroIdentityDbContext
    public class OperatorUser
            : Microsoft.AspNet.Identity.EntityFramework.IdentityUser<int, OperatorUserLogin, OperatorUserRole, OperatorUserClaim>,
                Microsoft.AspNet.Identity.IUser<int> {
        // Public unique identifier within Sytaro Operators.
        public Guid OperatorUserGuid { get; set; }

        // Operator first name
        public String FirstName { get; set; }

        // Operator last name
        public String LastName { get; set; }

        // User Notes
        public String Notes { get; set; }

        // Default constructor to insure operator GUID is created.
        public OperatorUser() : base() {
            // Create a new guid
            OperatorUserGuid = Guid.NewGuid();
        }

        public async Task<ClaimsIdentity> GenerateUserIdentityAsync(OperatorRoleStore operatorRoleStore, UserManager<OperatorUser, int> manager,
            string authenticationType) {
            // Create the user identity with standard roles
            return await manager.CreateIdentityAsync(this, authenticationType);
        }
    }

    // OperatorRole: Derived class from IdentityRole
    // Integrated into Sytaro.Security.Identity.SytaroIdentityDbContext
    // OperatorUserRole is child of OperatorRole
    public class OperatorRole : Microsoft.AspNet.Identity.EntityFramework.IdentityRole<int, OperatorUserRole>, Microsoft.AspNet.Identity.IRole<int> {
        // Display name for UI
        public string DisplayName { get; set; }

        // Configured by the system or set by an administrator for UI.
        public string CodeName { get; set; }

        public string Description { get; set; }

        public int? OperatorOrganizationId { get; set; }

        // Guid of the Organization this role belongs to.
        public Guid OrganizationGuid { get; set; }

        public OperatorOrganization OperatorOrganization { get; set; }
        
        // Default constructor, no parameters
        public OperatorRole()
            : base() {
        }

        // Constructor, role with specified name.
        public OperatorRole(string name) : this() {
            this.Name = name;
            this.DisplayName = name;
            this.CodeName = name;
        }

        // Constructor, role with specified name and description
        public OperatorRole(string name, string description) : this(name) {
            this.Description = description;
        }
    }

    // OperatorUserClaim: Derived class for table OperatorUserClaims
    public class OperatorUserClaim : Microsoft.AspNet.Identity.EntityFramework.IdentityUserClaim<int> { }

    // OperatorUserRole: Derived class for table OperatorUserRoles
    public class OperatorUserRole : Microsoft.AspNet.Identity.EntityFramework.IdentityUserRole<int> { }

    // OperatorUserLogin: Derived class for table OperatorUserLogins
    public class OperatorUserLogin : Microsoft.AspNet.Identity.EntityFramework.IdentityUserLogin<int> { }

    // OperatorUserManager: Handles multiple layers of communication
    // between operators/administrators, roles and the Identity data model
    public class OperatorUserManager : Microsoft.AspNet.Identity.UserManager<OperatorUser, int> {

        // Constructor forwards to base class
        public OperatorUserManager(OperatorUserStore store)
            : base(store) {
        }

        // Called when request for a user manager is first encountered
        public static OperatorUserManager Create(Microsoft.AspNet.Identity.Owin.IdentityFactoryOptions<OperatorUserManager> options, Microsoft.Owin.IOwinContext context) {
            // The context is taken from the OWIN context, so a SytaroIdentityDbContext must have
            // been registered per request before this factory runs.
            OperatorUserManager manager = new OperatorUserManager(new OperatorUserStore(context.Get<SytaroIdentityDbContext>()));
            // Unique email is enforced only for managers built by this factory; managers built
            // directly from a store, as in seeding and authentication, use the base defaults.
            manager.UserValidator = new Microsoft.AspNet.Identity.UserValidator<OperatorUser, int>(manager) {
                AllowOnlyAlphanumericUserNames = false,
                RequireUniqueEmail = true
            };

            // Override the default password validator with the edited one.
            manager.PasswordValidator = new SytaroPasswordValidator();
            // Hashes written with this hasher have to be checked by a manager using the same
            // hasher; a manager built without it cannot verify them.
            manager.PasswordHasher = new SytaroArgon2PasswordHasher();

            Microsoft.Owin.Security.DataProtection.IDataProtectionProvider dataProtectionProvider = options.DataProtectionProvider;

            // Without a data protection provider no token provider is set, so token-based flows
            // such as password reset are unavailable.
            if(dataProtectionProvider != null) {
                manager.UserTokenProvider = new Microsoft.AspNet.Identity.Owin.DataProtectorTokenProvider<OperatorUser, int>(dataProtectionProvider.Create("ASP.NET Identity"));
            }
            return manager;
        }
    }

}
