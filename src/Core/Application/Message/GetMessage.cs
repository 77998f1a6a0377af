using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Core.Application.Message
{
    /// <summary>
    /// Reads messages from the message table SMESSAGE.
    /// </summary>
    public static class GetMessage
    {
        /// <summary>The message in that language.</summary>
        public static SolreraMessage Get(string id, string langId)
        {
            return GetMessageWithParam(id, langId, "");
        }

        /// <summary>The message in that language, param put into its text at {0}.</summary>
        public static SolreraMessage GetMessageWithParam(string id, string langId, string param)
        {
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "MessageID", Operator = WhereClauseOperator.Equal, TargetValue = id });
            where.Add(new WhereClause { FieldName = "LangId", Operator = WhereClauseOperator.Equal, TargetValue = langId });
            Dictionary<string, object> row = DatabaseFactory.Create().GetData("SMESSAGE", where).First();
            return new SolreraMessage
            {
                id = id,
                text = string.Format(row["MessageText"].ToString(), param),
                type = Enum.Parse<MessageType>(row["MessageType"].ToString())
            };
        }
    }
}
