// A SQL command on an ADO.NET transaction, with input and output parameters (@name).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALInterfaces;
using MySqlConnector;

namespace BxDALforADONET
{
	public class BxSqlParameter
	{
		public string Name { get; set; }
		public object Value { get; set; }
		public ParameterDirection Direction { get; set; }
		public DbType DbType { get; set; }
		public int Size { get; set; }
	}

	public class BxSqlParameterCollection
	{
		/// <summary>The parameters by name, e.g. Pairs["@p_error"].Value after the command ran.</summary>
		public Dictionary<string, BxSqlParameter> Pairs { get; } = new Dictionary<string, BxSqlParameter>(StringComparer.OrdinalIgnoreCase);

		public BxSqlParameter Add(string name, object value, ParameterDirection direction, DbType dbType = DbType.Object, int size = 0)
		{
			BxSqlParameter parameter = new BxSqlParameter { Name = name, Value = value, Direction = direction, DbType = dbType, Size = size };
			// The dictionary ignores case, so adding "@P1" after "@p1" replaces the first
			// parameter rather than adding a second one.
			Pairs[name] = parameter;
			return parameter;
		}
	}

	/// <summary>
	/// Each Execute call builds a fresh MySqlCommand and disposes the one from the call before.
	/// Dispose frees only the last command.
	/// </summary>
	public class BxSqlCommand : IDisposable
	{
		private BxADONETTransaction myTransaction;
		private MySqlCommand myCommand;

		public BxSqlCommand(string sql, BxIADONETTransaction tx)
		{
			CommandText = sql;
			myTransaction = (BxADONETTransaction)tx;
			Parameters = new BxSqlParameterCollection();
		}

		public string CommandText { get; set; }

		public BxSqlParameterCollection Parameters { get; private set; }

		public int ExecuteNonQuery()
		{
			return Execute(cmd => cmd.ExecuteNonQuery());
		}

		public object ExecuteScalar()
		{
			return Execute(cmd => cmd.ExecuteScalar());
		}

		/// <summary>
		/// Input parameters go with the command; output parameters are session variables of the same name
		/// (e.g. the OUT arguments of CALL proc(@p_in, @p_out)), read back after the command ran (NULL as null).
		/// </summary>
		private T Execute<T>(Func<MySqlCommand, T> run)
		{
			// Every direction except Input counts as an output, including ReturnValue. Before the
			// run each output variable is set: InputOutput gets its value (null as NULL) and the
			// others get NULL, so a value left from an earlier call cannot be read back.
			List<BxSqlParameter> outputs = Parameters.Pairs.Values.Where(p => p.Direction != ParameterDirection.Input).ToList();
			foreach (BxSqlParameter output in outputs)
				using (MySqlCommand set = myTransaction.CreateCommand("SET " + output.Name + " = @value"))
				{
					set.Parameters.AddWithValue("@value", output.Direction == ParameterDirection.InputOutput ? output.Value ?? DBNull.Value : DBNull.Value);
					set.ExecuteNonQuery();
				}
			if (myCommand != null)
				myCommand.Dispose();
			myCommand = myTransaction.CreateCommand(CommandText);
			// Only Input parameters are bound to the command. Outputs appear in CommandText as
			// session variables and are never bound.
			foreach (BxSqlParameter input in Parameters.Pairs.Values.Where(p => p.Direction == ParameterDirection.Input))
			{
				MySqlParameter parameter = myCommand.Parameters.AddWithValue(input.Name, input.Value ?? DBNull.Value);
				// DbType.Object is the default from Add and lets the provider infer the type from
				// the value.
				if (input.DbType != DbType.Object)
					parameter.DbType = input.DbType;
			}
			T result = run(myCommand);
			if (outputs.Count > 0)
				using (MySqlCommand get = myTransaction.CreateCommand("SELECT " + string.Join(", ", outputs.Select(p => p.Name))))
				using (MySqlDataReader reader = get.ExecuteReader())
				{
					reader.Read();
					for (int i = 0; i < outputs.Count; i++)
						outputs[i].Value = reader.IsDBNull(i) ? null : reader.GetValue(i);
				}
			return result;
		}

		public void Dispose()
		{
			if (myCommand != null)
				myCommand.Dispose();
			myCommand = null;
		}
	}
}
