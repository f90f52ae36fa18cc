// Stand-in for the analyzer framework: the SCPI tree and the SCPI that a mode gives its parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Keysight.Ccl.Api.UI.Scpi
{
    /// <summary>
    /// Headers with their command and query. A header matches in long or short form, in any case,
    /// with its optional [...] parts given or left out.
    /// </summary>
    public class ScpiTree
    {
        private class Node
        {
            public string LongForm;
            public string ShortForm;
            public bool Optional;
        }

        private class Entry
        {
            public List<Node> Nodes;
            public Action<string> Command;
            public Func<string> Query;
        }

        private readonly List<Entry> m_entries = new List<Entry>();

        public void Add(string header, Action<string> command, Func<string> query)
        {
            List<Node> nodes = new List<Node>();
            foreach (Match match in Regex.Matches(header, @"(\[)?:?([^:\[\]]+)\]?"))
            {
                string mnemonic = match.Groups[2].Value;
                nodes.Add(new Node
                {
                    LongForm = mnemonic,
                    ShortForm = new string(mnemonic.TakeWhile(c => !char.IsLower(c)).ToArray()),
                    Optional = match.Groups[1].Success
                });
            }
            m_entries.Add(new Entry { Nodes = nodes, Command = command, Query = query });
        }

        /// <summary>
        /// Runs one line and returns a query's answer; an unknown header or a bad value is posted as an SCPI error.
        /// </summary>
        public string Execute(string line)
        {
            line = line.Trim();
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            string header = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            bool query = header.EndsWith("?");
            string[] tokens = header.TrimEnd('?').TrimStart(':').Split(':');
            Entry entry = m_entries.FirstOrDefault(e => (query ? e.Query != null : e.Command != null) && Matches(e.Nodes, 0, tokens, 0));
            IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();
            if (entry == null)
            {
                messageService.PostErrorMsg(ScpiStatusNumber.UndefinedHeader, header);
                return null;
            }
            if (query)
            {
                return entry.Query();
            }
            if (argument.Length > 1 && argument[0] == '"' && argument.IndexOf('"', 1) == argument.Length - 1)
            {
                argument = argument.Substring(1, argument.Length - 2);
            }
            try
            {
                entry.Command(argument);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                messageService.PostErrorMsg(ScpiStatusNumber.IllegalParameterValue, argument);
            }
            return null;
        }

        private static bool Matches(List<Node> nodes, int node, string[] tokens, int token)
        {
            if (node == nodes.Count)
            {
                return token == tokens.Length;
            }
            bool matchesHere = token < tokens.Length
                && (tokens[token].Equals(nodes[node].LongForm, StringComparison.OrdinalIgnoreCase) || tokens[token].Equals(nodes[node].ShortForm, StringComparison.OrdinalIgnoreCase))
                && Matches(nodes, node + 1, tokens, token + 1);
            return matchesHere || (nodes[node].Optional && Matches(nodes, node + 1, tokens, token));
        }
    }
}

namespace Keysight.Ccl.Api.UI
{
    /// <summary>
    /// Records the SCPI headers a mode gives its parameters, and adds them to a tree.
    /// </summary>
    public class ScpiExtender
    {
        private readonly Dictionary<string, IParameter> m_commands = new Dictionary<string, IParameter>();
        private readonly Dictionary<string, IParameter> m_queries = new Dictionary<string, IParameter>();

        public void SetScpiCommand(IParameter parameter, string header)
        {
            m_commands[header] = parameter;
        }

        public void SetScpiQuery(IParameter parameter, string header)
        {
            m_queries[header] = parameter;
        }

        public void SetImmediateActionCommand(ImmediateAction action, string header)
        {
        }

        public void AddScpi(ScpiTree tree)
        {
            foreach (string header in m_commands.Keys.Union(m_queries.Keys))
            {
                IParameter command;
                IParameter query;
                m_commands.TryGetValue(header, out command);
                m_queries.TryGetValue(header, out query);
                tree.Add(header,
                    command == null ? null : (Action<string>)(argument => command.UserSet(command.Parse(argument))),
                    query == null ? null : (Func<string>)(() => query.ScpiValue));
            }
        }
    }
}
