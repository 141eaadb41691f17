using Sytaro.LandeLin.Support;
using System;
using System.Windows;

namespace Sytaro.LandeLin.Extensions.Localization
{
        /// <summary>
    /// Extensions to make localization memory management easier to use
    /// </summary>
    public static class LocalizationExtensions
    {
        /// <summary>
        /// Initializes localization memory management for an application
        /// Call this in the Application constructor or OnStartup
        /// </summary>
        public static void InitializeLocalizationMemoryManagement(this Application application)
        {
            // Failures are logged instead of thrown, so startup continues without memory
            // management.
            try
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Initializing localization memory management for application - {DateTime.Now:HH:mm:ss.fff}");

                // Initialize the localization memory manager
                LocalizationMemoryManager.Initialize();

                // Register for application exit to clean up
                application.Exit += (sender, e) =>
                {
                    MemoryLeakMonitor.Log("LOCALIZATION", 
                        "Application exit detected - shutting down memory management");
                    // Each call to this method adds another Exit handler, so Shutdown runs once
                    // per call.
                    LocalizationMemoryManager.Shutdown();
                };

                MemoryLeakMonitor.Log("LOCALIZATION", 
                    "Localization memory management initialized successfully");
            }
            catch (Exception ex)
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Error initializing localization memory management: {ex.Message}");
            }
        }

        /// <summary>
        /// Gets comprehensive localization memory statistics
        /// </summary>
        public static string GetLocalizationMemoryStatistics()
        {
            try
            {
                // Binding statistics come first here, while GetDetailedMemoryStatistics uses the
                // opposite order.
                var bindingStats = BindingCleanupHelper.GetCleanupStatistics();
                var managerStats = LocalizationMemoryManager.GetMemoryStatistics();
                
                return $"{bindingStats}\n{managerStats}";
            }
            catch (Exception ex)
            {
                return $"[LOCALIZATION] Error getting statistics: {ex.Message}";
            }
        }

        /// <summary>
        /// Forces immediate localization memory cleanup
        /// Use sparingly - this impacts performance
        /// </summary>
        public static void ForceLocalizationCleanup()
        {
            try
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Manual localization cleanup triggered - {DateTime.Now:HH:mm:ss.fff}");
                
                LocalizationMemoryManager.ForceCleanup();
            }
            catch (Exception ex)
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Error during manual cleanup: {ex.Message}");
            }
        }

        /// <summary>
        /// Triggers background cleanup (non-blocking)
        /// </summary>
        public static void TriggerBackgroundCleanup()
        {
            try
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Background cleanup triggered - {DateTime.Now:HH:mm:ss.fff}");
                
                LocalizationMemoryManager.TriggerCleanup();
            }
            catch (Exception ex)
            {
                MemoryLeakMonitor.Log("LOCALIZATION", 
                    $"Error during background cleanup: {ex.Message}");
            }
        }

        /// <summary>
        /// Checks if localization memory management is properly initialized
        /// </summary>
        public static bool IsLocalizationMemoryManagementInitialized()
        {
            try
            {
                var stats = LocalizationMemoryManager.GetMemoryStatistics();
                // Relies on the exact text "Manager initialized: True" in the statistics, so
                // changing that wording makes this return false. Any exception also yields false.
                return stats.Contains("Manager initialized: True");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets detailed memory usage statistics for debugging
        /// </summary>
        public static string GetDetailedMemoryStatistics()
        {
            // Unlike the methods above, this method and ForceImmediateCleanup let exceptions
            // propagate to the caller.
            var localizationStats = LocalizationMemoryManager.GetMemoryStatistics();
            var bindingStats = BindingCleanupHelper.GetCleanupStatistics();
            
            return $"{localizationStats}\n{bindingStats}";
        }

        /// <summary>
        /// Forces immediate cleanup and returns memory statistics
        /// </summary>
        public static string ForceImmediateCleanup()
        {
            LocalizationMemoryManager.ForceCleanup();
            return GetDetailedMemoryStatistics();
        }
    }
}
