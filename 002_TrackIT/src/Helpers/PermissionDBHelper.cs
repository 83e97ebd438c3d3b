/*
 * Singleton wrapper around a SQLite file in the local app data folder that stores Permission rows.
 * The constructor blocks until the Permission table exists, and each method hands back the
 * library's pending task for listing, inserting, clearing or finding a row by module id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using TrackIT.Models;

namespace TrackIT.Helpers
{
    public class PermissionDBHelper
    {
        private SQLiteAsyncConnection dbConn;
        private static PermissionDBHelper _instance;
        static object lockObj = new object();

        PermissionDBHelper()
        {
            string dbPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TrackITDB.db3");
            dbConn = new SQLiteAsyncConnection(dbPath);
            // Blocks the first Instance caller until the table exists, so no later query runs
            // against a missing table.
            dbConn.CreateTableAsync<Permission>().Wait();
        }

        public static PermissionDBHelper Instance
        {
            get
            {
                lock (lockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new PermissionDBHelper();
                    }
                    return _instance;
                }
            }
        }

        public Task<List<Permission>> GetAllPermission()
        {
            // The shared lock only covers starting each operation, not its completion, so started
            // queries can still overlap.
            lock (lockObj)
            {
                return dbConn.Table<Permission>().ToListAsync();
            }
        }

        public Task<int> SavePermission(Permission permission)
        {
            lock (lockObj)
            {
                return dbConn.InsertAsync(permission);
            }
        }

        public Task<int> DeletePermission()
        {
            lock (lockObj)
            {
                // Removes every Permission row; the task yields the deleted count.
                return dbConn.DeleteAllAsync<Permission>();
            }
        }

        public Task<Permission> GetPermission(int moduleId)
        {
            lock (lockObj)
            {
                // Yields null when no row has this module id; if several match, only the first is
                // returned.
                return dbConn.Table<Permission>().Where(i => i.ModuleId == moduleId).FirstOrDefaultAsync();
            }
        }
    }
}
