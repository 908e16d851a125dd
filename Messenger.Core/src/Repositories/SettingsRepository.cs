/*
 * Reads and writes key/value settings rows through the shared SQLite connection exposed by
 * Connection.Database, matching rows by their Key.
 */
using System;
using System.Linq;
using SQLite;
using Messenger.Core.Data;
using Messenger.Models;
using Messenger.Core.Exceptions;
using Xamarin.Forms;

namespace Messenger.Core.Repositories
{
	/// <summary>
	/// Settings repository.
	/// </summary>
	public class SettingsRepository
	{

        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <param name="settingName">The setting name.</param>
        public static SettingsModel GetSetting(string settingName)
        {
            // Returns the first row whose Key equals settingName, or null when there is none;
            // nothing is created on a miss.
            return Connection.Database.Table<SettingsModel>().Where(x => x.Key == settingName).FirstOrDefault();
        }

        /// <summary>
        /// Sets the setting value.
        /// </summary>
        /// <returns>The setting value.</returns>
        /// <param name="value">Value.</param>
        /// <param name="settingName">Setting name.</param>
        public static SettingsModel SetSettingValue(string settingName, string value)
        {
            try
            {
                // Acts as an upsert: an existing row gets its Value changed and is updated in
                // place, otherwise a new row is inserted, and in both cases the model that was
                // written is returned.
                var model = Connection.Database.Table<SettingsModel>().Where(x => x.Key == settingName).FirstOrDefault();

                if (model != null)
                {
                    model.Value = value;
                    Connection.Database.Update(model);
                }
                else
                {
                    model = new SettingsModel { Key = settingName, Value = value };
                    Connection.Database.Insert(model);
                }
                return model;
            }
            catch(Exception ex)
            {
                 // A database failure is reported with the exception message appended, and the
                 // caller gets null instead of an exception.
                 ExceptionManager.ProcessException("We had an Playing that message. Please try again later. If this continues please delete this file and download it again." + ex.Message.ToString(), ex);
                return null;
            }
        }
	}
}
