using System.Data;

namespace Telnotra.Data.Commands
{
	/// <summary>
	/// Keeps the list of commands that the database holds, and makes commands by name.
	/// </summary>
	public interface ICommandProvider
	{
		/// <summary>
		/// A command of the given text.
		/// </summary>
		Command CreateCommand(string name, string sql, CommandType type = CommandType.Text);

		/// <summary>
		/// A command of the given text, keeping its cursors.
		/// </summary>
		Command CreateCommand(string name, string sql, string cursors, CommandType type = CommandType.Text);

		/// <summary>
		/// Loads the command list once.
		/// </summary>
		void EnsureCommands();

		/// <summary>
		/// The command of that name, or null.
		/// </summary>
		Command GetCommand(string name);

		/// <summary>
		/// The command of that name with its parameters set to <paramref name="args"/>, or null.
		/// </summary>
		Command GetCommand(string name, params object[] args);

		/// <summary>
		/// Loads every command.
		/// </summary>
		void Load();

		/// <summary>
		/// Loads the commands of one group.
		/// </summary>
		void LoadGroup(string groupName, string connectionString = null);

		/// <summary>
		/// Loads again what was loaded.
		/// </summary>
		void Reload();
	}
}
