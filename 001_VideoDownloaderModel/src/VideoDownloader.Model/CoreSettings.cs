/*
 * Singleton that holds the saved site accounts. The private constructor loads them from a binary
 * file in a folder under the user's Personal (Documents) folder, and Save writes the current
 * Accounts list back to it. On disk each account is a ProtectedAccount with a DPAPI-encrypted
 * password: loading converts back with ToAccount, and saving converts forward with the
 * ProtectedAccount constructor. Failures are logged on both paths: a failed load leaves an empty
 * list, and a failed save returns false. Reads go through a binder that accepts only a small fixed
 * set of types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using VideoDownloader.Model.Parsing;
using AlvaLin;

namespace VideoDownloader.Model {
    public class CoreSettings {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The accounts file sits directly in this folder.
        /// </summary>
        public static readonly string DefaultFVDPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Dravoto", "DravotoVideoDownloader");
        public static readonly string DefaultSavedAccountsFilename = Path.Combine(DefaultFVDPath, "fvd.bin");

        /// <summary>
        /// The static initializer runs the constructor, and so the file load, once, when the type
        /// is first used.
        /// </summary>
        private static readonly CoreSettings _instance = new CoreSettings();

        public static CoreSettings Instance { get { return _instance; } }
        
        private CoreSettings() {
            InitializeAccountSettings();
        }

        /// <summary>
        /// The setter is private, so only initialization replaces the list. Callers can change only
        /// its contents, and Save persists whatever the list holds at that moment.
        /// </summary>
        public List<Account> Accounts { get; private set; }
               
        /// <summary>
        /// Save returns false instead of throwing. An IOException is logged inside SaveAccounts,
        /// rethrown and then logged a second time here.
        /// </summary>
        public bool Save() {
            try {
                SaveAccounts();
                return true;
            } catch (Exception exception) {
                Logger.ErrorException("Failed to save accounts settings",exception);
                return false;
            }
            
        }

        /// <summary>
        /// Any load exception, such as a type rejected by the binder or a corrupt file, leaves an
        /// empty list. A later Save then overwrites the file.
        /// </summary>
        private void InitializeAccountSettings() {
            try {
                Accounts = LoadAccounts();
            } catch (Exception e) {
                Accounts = new List<Account>();
                Logger.ErrorException("Failed to load accounts", e); 
            }
        }

        private static List<Account> LoadAccounts() {
            List<Account> accounts = new List<Account>();
            Logger.Info("Try to load accounts from {0}", DefaultSavedAccountsFilename);
            // A missing file is not an error; it yields an empty list.
            if (!File.Exists(DefaultSavedAccountsFilename)) {
                Logger.Info("{0} does not exist", DefaultSavedAccountsFilename);                
                return accounts;
            }
            using (Stream stream = File.Open(DefaultSavedAccountsFilename, FileMode.Open)) {
                
                BinaryFormatter bin = new BinaryFormatter();
                bin.Binder = new AccountsBinder();
                // The cast expects the root object to be a List<ProtectedAccount>, as SaveAccounts
                // writes it. Any other root throws, and InitializeAccountSettings handles that.
                List<ProtectedAccount> accountList = (List<ProtectedAccount>)bin.Deserialize(stream);                
                // If decrypting any password throws, the whole load fails and no accounts are
                // kept.
                accounts.AddRange(accountList.Select(protectedAccount => protectedAccount.ToAccount()));
            }
            Logger.Info("Accounts loaded successfully");
            return accounts;
        }

        private void SaveAccounts() {

            // Every password is encrypted before the disk is touched. ToList builds the snapshot
            // now, so later edits to Accounts are not written.
            var protectedAccounts = Accounts.Select(account => new ProtectedAccount(account)).ToList();

            var folder = Path.GetDirectoryName(DefaultSavedAccountsFilename);
            // The folder is created on the first save, because File.Open does not create missing
            // directories.
            if (folder != null && !Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }

            System.Diagnostics.Trace.WriteLine(String.Format("Serialized to {0}", DefaultSavedAccountsFilename));

            try
            {
                // FileMode.Create truncates an existing file, so the previous contents are
                // replaced in full.
                using (Stream stream = File.Open(DefaultSavedAccountsFilename, FileMode.Create))
                {
                    BinaryFormatter bin = new BinaryFormatter();
                    bin.Serialize(stream, protectedAccounts);
                }
            }
            catch (IOException exc)
            {
                Logger.ErrorException("Account serialization failed", exc);
                // The exception is rethrown so that Save returns false. Other exception types skip
                // this log and go straight to Save.
                throw;
            }
        }

        /// <summary>
        /// Limits which types BinaryFormatter may instantiate when the accounts file is read.
        /// Writing does not use this binder.
        /// </summary>
        private sealed class AccountsBinder : SerializationBinder {
            private static readonly Type[] AllowedTypes = {
                typeof(List<ProtectedAccount>),
                typeof(ProtectedAccount),
                typeof(ProtectedAccount[]),
                typeof(SiteID)
            };

            public override Type BindToType(string assemblyName, string typeName) {
                // Resolves the assembly-qualified name without throwing. A null result (unknown
                // type) or any type outside AllowedTypes ends the load with a
                // SerializationException.
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !AllowedTypes.Contains(type)) {
                    throw new SerializationException("Unexpected type in accounts file: " + typeName);
                }
                return type;
            }
        }
        
    }
}
