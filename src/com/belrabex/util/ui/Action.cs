using com.belrabex.std;

namespace com.belrabex.util.ui
{
	/**
	 * Actions specify what actions are done when a certain interaction occurs. 
	 */
	public class Action {

		private string id;
		private string command;
		private Hash<object> parameters;

		/**
		 * Constructs an Action with an identifier and a command.
		 * 
		 * @param id The technical identifier of the action.
		 * @param command A command to be executed in the server side.
		 */
		public Action(string id, string command) {
			this.id = id;
			this.command = command;
			// Parameters start as an empty hash, so getParameters never returns null and
			// setParameter works right after construction.
			this.parameters = new Hash<object>();
		}

		/**
		 * Returns the technical identifier of the action.
		 */
		public string getId() {
			return id;
		}

		/**
		 * Sets the identifier of the action.
		 * 
		 * @param id the new identifier for the action
		 */
		public void setId(string id) {
			this.id = id;
		}

		/**
		 * Returns the command to be executed in the server side.
		 */
		public string getCommand() {
			return command;
		}

		/**
		 * Returns the hash with the parameters of the command.
		 * 
		 * @return the hash of parameters
		 */
		public Hash<object> getParameters() {
			return parameters;
		}

		/**
		 * Sets the command to be executed int the server side.
		 * 
		 * @param command
		 *            The new command for the action.
		 */
		public void setCommand(string command) {
			// A null command is stored as an empty string. The constructor does not apply this
			// rule, so it can still store null.
			if (command == null) {
				this.command = "";
			} else {
				this.command = command;
			}
		}

		/**
		 * Gets a parameter of the action.
		 * 
		 * @param key the key of the parameter
		 * @return the value of the parameter
		 */
		public object getParameter(string key) {
			return parameters.get(key);
		}

		/**
		 * Sets a parameter of the action.
		 * 
		 * @param key
		 *            The key of the parameter
		 * @param value
		 *            The value of the parameter
		 */
		public void setParameter(string key, object value) {
			parameters.set(key, value);
		}

	}
}
