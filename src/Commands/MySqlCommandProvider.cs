/*
 * Keeps a cache of named command definitions read from the database by stored procedures, and
 * builds Command objects from it. The map and both locks are static, so every instance shares them
 * whatever connection string it was given. GetCommand calls EnsureCommands, which runs Load once
 * per instance, then copies the cached definition into a new Command. LoadGroup reads just one
 * group and records it, and Reload replays either the full load or the recorded groups. New
 * definitions pass through LoadCommands, which keeps the higher version per name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;

using Telnotra.Configuration;
using Telnotra.Data.Wrappers;
using Telnotra.Data.MySql.Properties;

namespace Telnotra.Data.Commands
{
	/// <summary>
	/// Provider especializado em manter a lista de comandos que vem do banco de dados.
	/// </summary>
	public class MySqlCommandProvider: ICommandProvider
	{
	    /// <summary>
	    /// Guards only the first Load in EnsureCommands, so it does not hold up map reads under
	    /// _syncRoot.
	    /// </summary>
	    static object _syncLoad = new Object();
		static object _syncRoot = new Object();
		/// <summary>
		/// Entries are only added or replaced, never removed, so a command dropped in the database
		/// stays cached until the process ends.
		/// </summary>
		private static CommandDefinitionMap _commands = new CommandDefinitionMap();
	    private string _connectionStringName = null;

	    /// <summary>
	    /// Load and LoadGroup set this before they query, so EnsureCommands does not call Load
	    /// again even if that query threw.
	    /// </summary>
	    private bool isLoaded { get; set; }

        #region [ Classe Auxiliar para guarda referências dos grupos ]
        private class CommandGroupInfo
        {
            public string ConnectionStringName { get; set; }
            public string Name { get; set; }
        }
        #endregion

        /// <summary>
        /// Once Load has run this stays true, and Reload then always does a full Load and ignores
        /// the recorded groups.
        /// </summary>
        private bool _allCommandsLoaded = false;
        private List<CommandGroupInfo> _groupsLoaded = new List<CommandGroupInfo>();

        public MySqlCommandProvider(string connectionStringName)
        {
            _connectionStringName = connectionStringName;
            this.isLoaded = false;
        }
        
		public Command CreateCommand(string name, String sql, System.Data.CommandType type = CommandType.Text)
		{
			return new Command(name, sql, type);
		}

        public Command CreateCommand(string name, String sql, string cursors, System.Data.CommandType type = CommandType.Text)
        {
            return new Command(name, sql, cursors, type);
        }

        /// <summary>
        /// The second check inside the lock stops two threads that both saw false from each running
        /// Load.
        /// </summary>
        public void EnsureCommands()
        {
            if (!isLoaded)
            {
                lock (_syncLoad)
                {
                    if (!isLoaded)
                    {
                        Load();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown name. Monitor locks are reentrant, so LoadCommands can call
        /// this while it already holds _syncRoot.
        /// </summary>
        protected CommandDefinition Get(string name)
        {
            CommandDefinition ret = null;
            lock (_syncRoot)
            {
                if (_commands.ContainsKey(name))
                {
                    ret = _commands[name];
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the name is not cached. Otherwise it builds a new Command from the
        /// definition on every call.
        /// </summary>
        public Command GetCommand(string name)
        {
            Command ret = null;
            this.EnsureCommands();

            CommandDefinition def = Get(name);
            if (def != null)
            {
                ret = new Command(def);
            }
            return ret;
        }

        public Command GetCommand(string name, params object[] args)
        {
            Command ret = null;
            this.EnsureCommands();

            CommandDefinition def = Get(name);
            if (def != null)
            {
                ret = new Command(def, args);
            }
            return ret;
       }

        /// <summary>
        /// Throws ApplicationException when the name given to the constructor is null or empty.
        /// </summary>
        protected string GetConnectionStringName()
        {
            if (String.IsNullOrEmpty(_connectionStringName))
            {
              throw new ApplicationException( Resources.ConnectionStringNameIsNull);
            }
            return _connectionStringName;
        }

        public void Load()
        {
            this.isLoaded = true;
            _allCommandsLoaded = true;

            // cria um map temporario
            CommandDefinitionMap commands = null;
            using (ConnectionWrapper wrapper = new ConnectionWrapper(GetConnectionStringName()))
            {
                string commandName = TelnotraDataSectionHandler.Current.CommandsProvider.GetCommandsProcedureName;
                using (DbDataReader dr = SqlHelper.ExecuteReader(wrapper, System.Data.CommandType.StoredProcedure, commandName, 0))
                {
                    commands = new CommandDefinitionMap(dr);
                }

            }
            // An empty result leaves the cache as it was. For example, with version 3 cached, a
            // loaded version 3 is kept out and a version 4 replaces it.
            if (commands != null && commands.Count > 0)
            {
                LoadCommands(commands);
            }
        }

        /// <summary>
        /// A definition replaces the stored one only when its Version is strictly higher. Equal
        /// versions keep the first loaded, so a later group with the same name and version does not
        /// override it. The check and the set are one step under _syncRoot, so a load on another
        /// thread cannot put an older version over a newer one.
        /// </summary>
        protected void LoadCommands(CommandDefinitionMap newCommands)
        {
            lock (_syncRoot)
            {
                foreach (KeyValuePair<string, CommandDefinition> pair in newCommands)
                {
                    CommandDefinition cmdNew = pair.Value;
                    CommandDefinition cmdCurr = this.Get(cmdNew.Name);
                    if (cmdCurr == null || cmdCurr.Version < cmdNew.Version)
                    {
                        this.Set(cmdNew);
                    }
                }
            }
        }

        /// <summary>
        /// A null, empty or whitespace-only connectionString falls back to the provider's own name.
        /// </summary>
        public void LoadGroup(string groupName, string connectionString = null)
        {
            CommandDefinitionMap commands = null;

            // The group name goes to the procedure as the "_group" parameter.
            DbParameter[] parms = new DbParameter[] { new MySqlParameter("_group", groupName) };
            this.isLoaded = true;

            if (String.IsNullOrWhiteSpace(connectionString))
            {
                // se nao for informada a connction string, pega a padrao do sistema
                connectionString = GetConnectionStringName();
            }

            using (ConnectionWrapper wrapper = new ConnectionWrapper(connectionString))
            {
                string commandName = TelnotraDataSectionHandler.Current.CommandsProvider.GetCommandsForGroupProcedureName;
                using (DbDataReader dr = SqlHelper.ExecuteReader(wrapper, System.Data.CommandType.StoredProcedure, commandName, 0, parms))
                {
                    commands = new CommandDefinitionMap(dr);
                }

            }
            // A group is recorded only when it returned commands, so Reload never retries an empty
            // group. Each successful call appends an entry, even for a group already in the list.
            if (commands != null && commands.Count > 0)
            {
                LoadCommands(commands);
                // registra a informacao sobre os comandos carregados, para permitir um Reload completo
                _groupsLoaded.Add(new CommandGroupInfo() { 
                     Name = groupName, ConnectionStringName = connectionString 
                });
            }
        }

        public void Reload()
        {
            if (!_allCommandsLoaded)
            {
                // recarrega grupos
                // LoadGroup records again each group that returns commands, so the list starts anew
                List<CommandGroupInfo> groups = _groupsLoaded;
                // A group that returns no commands on this pass is not added again, so it drops
                // out of later reloads.
                _groupsLoaded = new List<CommandGroupInfo>();
                foreach (CommandGroupInfo groupInfo in groups)
                {
                    this.LoadGroup(groupInfo.Name, groupInfo.ConnectionStringName);
                }
            }
            else
            {
                // recarrega todos os comandos
                this.Load();
            }
        }
		
		/// <summary>
		/// Overwrites without a version check. LoadCommands holds that rule.
		/// </summary>
		protected void Set( CommandDefinition cmd)
        {
            lock (_syncRoot)
            {
                _commands[cmd.Name] = cmd;
            }
        }
	}
}
