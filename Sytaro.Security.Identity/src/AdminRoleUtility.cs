/*
 * Console-driven maintenance helpers for the identity database. One makes sure a role named
 * SytaroAdministrator and a user named Administrator exist and that the user holds that role. One
 * reports whether a given user id holds the role, and one prints every user with their role names.
 * Each method opens its own context, builds stores and managers over it, and reports every
 * outcome, including exceptions, as console text rather than to the caller.
 */
using System;
using System.Linq;
using Microsoft.AspNet.Identity;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// Static helpers that each open and dispose their own context through
    /// SytaroIdentityDbContext.Create. They report only to the console and never throw to the
    /// caller.
    /// </summary>
    public static class AdminRoleUtility
    {
        /// <summary>
        /// Ensures that the Administrator user has the SytaroAdministrator role
        /// </summary>
        public static void EnsureDefaultAdminRoleAssignment()
        {
            try
            {
                // The context is disposed when the using block ends, so the stores and managers
                // built from it must not escape this block.
                using (var context = SytaroIdentityDbContext.Create())
                {
                    // All four objects share one context, so a role or user created below is
                    // visible to the later lookups and the role assignment in the same run.
                    var userStore = new OperatorUserStore(context);
                    var roleStore = new OperatorRoleStore(context);
                    var userManager = new OperatorUserManager(userStore);
                    var roleManager = new OperatorRoleManager(roleStore);

                    // Find the admin role
                    var adminRole = roleManager.FindByName("SytaroAdministrator");
                    // A missing role is created rather than treated as an error; if creation
                    // fails, the method stops before touching the user.
                    if (adminRole == null)
                    {
                        System.Console.WriteLine("Admin role 'SytaroAdministrator' not found. Creating it...");
                        adminRole = new OperatorRole("SytaroAdministrator");
                        var createResult = roleManager.Create(adminRole);
                        if (!createResult.Succeeded)
                        {
                            System.Console.WriteLine("Failed to create admin role: " + string.Join(", ", createResult.Errors));
                            return;
                        }
                        // The role is read back by name after creation, so adminRole holds the
                        // stored role rather than the unsaved object built above.
                        adminRole = roleManager.FindByName("SytaroAdministrator");
                    }

                    // Find the admin user
                    var adminUser = userManager.FindByName("Administrator");
                    if (adminUser == null)
                    {
                        System.Console.WriteLine("Administrator user not found. Creating it...");
                        adminUser = new OperatorUser { UserName = "Administrator" };
                        // Creation goes through the user manager, so its validators and password
                        // hasher apply; a failed result ends the method without any role
                        // assignment.
                        var createResult = userManager.Create(adminUser, "sytaro");
                        if (!createResult.Succeeded)
                        {
                            System.Console.WriteLine("Failed to create Administrator user: " + string.Join(", ", createResult.Errors));
                            return;
                        }
                        adminUser = userManager.FindByName("Administrator");
                    }

                    // Check if the role is already assigned
                    var userRoles = userManager.GetRoles(adminUser.Id);
                    if (!userRoles.Contains("SytaroAdministrator"))
                    {
                        System.Console.WriteLine("Adding SytaroAdministrator role to Administrator user...");
                        // AddToRole takes the role name, not the role object, so it relies on the
                        // name created or found above.
                        var addResult = userManager.AddToRole(adminUser.Id, "SytaroAdministrator");
                        if (addResult.Succeeded)
                        {
                            System.Console.WriteLine("Successfully added SytaroAdministrator role to Administrator user");
                        }
                        else
                        {
                            System.Console.WriteLine("Failed to add admin role: " + string.Join(", ", addResult.Errors));
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Administrator user already has SytaroAdministrator role");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error ensuring admin role assignment: " + ex.Message);
            }
        }

        /// <summary>
        /// Verifies if a user has admin role
        /// </summary>
        public static bool VerifyUserHasAdminRole(int userId)
        {
            // A false result means either the user lacks the role or an exception occurred;
            // callers cannot tell these apart except from the console output.
            try
            {
                using (var context = SytaroIdentityDbContext.Create())
                {
                    var userStore = new OperatorUserStore(context);
                    var userManager = new OperatorUserManager(userStore);
                    
                    // For an unknown user id, ASP.NET Identity's GetRoles throws, and the catch
                    // below turns that into false. For roles ["Users", "SytaroAdministrator"],
                    // hasAdminRole is true.
                    var roles = userManager.GetRoles(userId);
                    var hasAdminRole = roles.Contains("SytaroAdministrator");
                    
                    System.Console.WriteLine($"User {userId} has roles: {string.Join(", ", roles)}");
                    System.Console.WriteLine($"User {userId} has admin role: {hasAdminRole}");
                    
                    return hasAdminRole;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error verifying admin role: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Lists all users and their roles for debugging
        /// </summary>
        public static void ListAllUsersAndRoles()
        {
            try
            {
                using (var context = SytaroIdentityDbContext.Create())
                {
                    var userStore = new OperatorUserStore(context);
                    var userManager = new OperatorUserManager(userStore);
                    
                                                    // All users are loaded into a list first, and then
                                                    // each user triggers its own role query in the loop,
                                                    // so a run with N users issues N role lookups.
                                                    var users = userManager.Users.ToList();
                    System.Console.WriteLine($"Total users: {users.Count}");
                    
                    foreach (var user in users)
                    {
                        var roles = userManager.GetRoles(user.Id);
                        System.Console.WriteLine($"User {user.UserName} (ID: {user.Id}) has roles: {string.Join(", ", roles)}");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error listing users and roles: " + ex.Message);
            }
        }
    }
} 
