/*
 * Script contracts. IScriptContainer holds script text, a description and a read-only template,
 * and runs against a miner list to give a ScriptResult. User scripts implement an action that
 * returns success over IMinerBase miners, or a trigger that returns a miner list.
 */
using System.Collections.Generic;
using FileIOPath = System.IO.Path;
using PathUtils = GARVARO.Infrastructure.Utils.PathUtils;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Components.Intelligence.Scripting {
	/// <summary>
	/// Outcome kinds of a script run: parse failure, runtime failure, user-reported failure or
	/// success.
	/// </summary>
	public enum ScriptResultType {
		ParseError,
		RunError,
		UserResultError,
		Success
	}

	public interface IScriptContainer {
		string Script { get; set; }
		string Description { get; set; }

		string Template { get; }

		ScriptResult ExecuteWithResult(List<MinerBase> minerList);
	}

	public interface IScriptContainer<TClientInterface> {
		string Script { get; set; }

		string ClassName { get; }
	}

	public interface IUserScriptAction {
		bool Execute(List<IMinerBase> minerList);
	}

	/// <summary>
	/// Check takes the candidate miners and returns a miner list as its result.
	/// </summary>
	public interface IUserScriptTrigger {
		List<IMinerBase> Check(List<IMinerBase> minerList);
	}

}
