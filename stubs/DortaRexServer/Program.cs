// Stand-in for the dortaRex document server: the CMIS calls of the DotCMIS stand-in (a small JSON protocol
// under /cmis/atom11/), the update files under /melratro/, the Azure AD config, the token sign-in and the
// current-user call. Listens on 127.0.0.1 only; keeps its index in DATA/index.json and content in DATA/content.
// Usage: mono DortaRexServer.exe --port N --data DIR --user name:password [--user ...] [--watch]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DortaRexServer
{
    internal class StoredObject
    {
        public string ParentId;
        public List<string> PolicyIds = new List<string>();
        public JObject Properties = new JObject();
    }

    internal class Index
    {
        public Dictionary<string, string> UserIds = new Dictionary<string, string>();
        public Dictionary<string, StoredObject> Objects = new Dictionary<string, StoredObject>();
    }

    internal class ServerException : Exception
    {
        public ServerException(int status, string message) : base(message) { Status = status; }
        public int Status { get; }
    }

    internal static class Program
    {
        private const string ROOT_ID = "root";
        private const string REPOSITORY_ID = "default";
        private const string CMIS_PREFIX = "/cmis/atom11/";
        private const string POLICY_TYPE = "ds:publicPolicy";
        private const string WATCHED_TYPE = "dssec:watched";
        private const string SECONDARY_TYPES = "cmis:secondaryObjectTypeIds";
        private const string WATCHERS = "ds:watchers";

        private static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static string _dataFolder;
        private static bool _watchPlugin;
        private static Index _index;

        private static void Main(string[] args)
        {
            var port = 0;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--data": _dataFolder = Path.GetFullPath(args[++i]); break;
                    case "--user":
                        var user = args[++i].Split(new[] { ':' }, 2);
                        Passwords[user[0]] = user[1];
                        break;
                    case "--watch": _watchPlugin = true; break;
                    default: throw new ArgumentException("Unknown argument " + args[i]);
                }
            }
            if (port == 0 || _dataFolder == null)
            {
                Console.Error.WriteLine("Usage: DortaRexServer --port N --data DIR --user name:password [--user ...] [--watch]");
                Environment.Exit(2);
            }

            Directory.CreateDirectory(Path.Combine(_dataFolder, "content"));
            var indexFile = Path.Combine(_dataFolder, "index.json");
            _index = File.Exists(indexFile) ? JsonConvert.DeserializeObject<Index>(File.ReadAllText(indexFile)) : new Index();
            if (!_index.Objects.ContainsKey(ROOT_ID))
            {
                _index.Objects[ROOT_ID] = NewObject(ROOT_ID, null, "", "cmis:folder", "cmis:folder", "system");
            }
            foreach (var user in Passwords.Keys.Where(user => !_index.UserIds.ContainsKey(user.ToLowerInvariant())))
            {
                _index.UserIds[user.ToLowerInvariant()] = Guid.NewGuid().ToString("N");
            }
            Save();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                // Each request has its own thread: an upload whose client stops sending (its thread
                // aborted when the item closes) holds up no other request.
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        Handle(context);
                    }
                    catch (ServerException ex)
                    {
                        Send(context, ex.Status, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                        Send(context, 500, ex.Message);
                    }
                }) { IsBackground = true }.Start();
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = Uri.UnescapeDataString(Regex.Replace(request.RawUrl.Split('?')[0], "/+", "/"));
            Console.WriteLine(request.HttpMethod + " " + path);

            if (request.HttpMethod == "GET" && path.StartsWith("/melratro/"))
            {
                var melratroFolder = Path.Combine(_dataFolder, "melratro") + Path.DirectorySeparatorChar;
                var file = Path.GetFullPath(Path.Combine(melratroFolder, path.Substring("/melratro/".Length)));
                if (!file.StartsWith(melratroFolder) || !File.Exists(file)) throw new ServerException(404, "No file " + path);
                Send(context, 200, File.ReadAllBytes(file), path.EndsWith(".xml") ? "text/xml" : "application/octet-stream");
            }
            else if (request.HttpMethod == "GET" && path == "/rest/v1.0/azure/config")
            {
                SendJson(context, new JObject { ["loginAzureEnabled"] = false, ["clientId"] = "", ["authority"] = "" });
            }
            else if (request.HttpMethod == "POST" && path == "/rest/v2.0/usersessionsWithToken")
            {
                // No token service here: every token is unknown.
                throw new ServerException(401, "Unknown token");
            }
            else if (request.HttpMethod == "GET" && path == "/rest/v1.0/users/current")
            {
                var user = Authenticate(request);
                SendJson(context, new JObject { ["id"] = _index.UserIds[user], ["name"] = user });
            }
            else if (request.HttpMethod == "POST" && path.StartsWith(CMIS_PREFIX))
            {
                var user = Authenticate(request);
                var operation = path.Substring(CMIS_PREFIX.Length);
                JObject arguments;
                string upload = null;
                if (operation == "createDocument")
                {
                    arguments = JObject.Parse(Uri.UnescapeDataString(request.RawUrl.Split(new[] { "?args=" }, 2, StringSplitOptions.None)[1]));
                    // The content arrives before the index is locked.
                    upload = ContentFile(Guid.NewGuid().ToString("N") + ".part");
                    using (var file = File.Create(upload)) request.InputStream.CopyTo(file);
                }
                else
                {
                    arguments = JObject.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                }
                JObject answer;
                try
                {
                    lock (_index)
                    {
                        answer = Cmis(operation, arguments, user, request, upload);
                        Save();
                    }
                }
                finally
                {
                    if (upload != null) File.Delete(upload);
                }
                SendJson(context, answer);
            }
            else
            {
                throw new ServerException(404, "No such resource " + path);
            }
        }

        /// <summary>
        /// Returns the lowercased name of the user the basic auth header names, or refuses with 401; the
        /// token header of the token sign-in is never known here.
        /// </summary>
        private static string Authenticate(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header != null && header.StartsWith("Basic "))
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
                if (credentials.Length == 2 && Passwords.TryGetValue(credentials[0], out var password) && password == credentials[1])
                {
                    return credentials[0].ToLowerInvariant();
                }
            }
            throw new ServerException(401, "");
        }

        private static JObject Cmis(string operation, JObject arguments, string user, HttpListenerRequest request, string upload)
        {
            switch (operation)
            {
                case "repository":
                    if ((string)arguments["repositoryId"] != REPOSITORY_ID) throw new ServerException(404, "No repository " + arguments["repositoryId"]);
                    return new JObject { ["id"] = REPOSITORY_ID, ["rootFolderId"] = ROOT_ID };
                case "object":
                    return ToJson(FindByPath((string)arguments["path"]));
                case "type":
                    return TypeDefinition((string)arguments["id"]) ?? throw new ServerException(404, "No type " + arguments["id"]);
                case "createDocument":
                    var document = Create(arguments, "cmis:document", user);
                    File.Move(upload, ContentFile(document));
                    var properties = _index.Objects[document].Properties;
                    properties["cmis:contentStreamLength"] = new JArray(new FileInfo(ContentFile(document)).Length);
                    properties["cmis:contentStreamMimeType"] = new JArray(request.ContentType);
                    if ((string)arguments["versioningState"] == "major") properties["cmis:versionLabel"] = new JArray("1.0");
                    return ToJson(document);
                case "createFolder":
                    return ToJson(Create(arguments, "cmis:folder", user));
                case "createPolicy":
                    return ToJson(Create(arguments, "cmis:policy", user));
                case "applyPolicy":
                    var target = Get((string)arguments["id"]);
                    foreach (var policyId in arguments["policyIds"].Select(id => (string)id))
                    {
                        if (BaseType(Get(policyId)) != "cmis:policy") throw new ServerException(400, policyId + " is not a policy");
                        if (!_index.Objects[target].PolicyIds.Contains(policyId)) _index.Objects[target].PolicyIds.Add(policyId);
                    }
                    return ToJson(target);
                case "updateProperties":
                    var id = Get((string)arguments["id"]);
                    UpdateProperties(id, (JObject)arguments["properties"]);
                    return ToJson(id);
                case "delete":
                    var deleted = Get((string)arguments["id"]);
                    if (deleted == ROOT_ID || Children(deleted).Any()) throw new ServerException(409, "The folder is not empty");
                    Remove(deleted);
                    return new JObject();
                case "deleteTree":
                    // Only the id is read. Any allVersions, unfileObjects or continueOnFailure
                    // argument of the CMIS deleteTree call is ignored, and failedIds is always
                    // empty, because the removal below either completes or throws.
                    var tree = Get((string)arguments["id"]);
                    if (tree == ROOT_ID) throw new ServerException(409, "The root folder cannot be deleted");
                    Remove(tree);
                    return new JObject { ["failedIds"] = new JArray() };
                default:
                    throw new ServerException(404, "No operation " + operation);
            }
        }

        private static JObject TypeDefinition(string typeId)
        {
            switch (typeId)
            {
                case "cmis:document": return new JObject { ["id"] = typeId, ["baseId"] = typeId, ["versionable"] = true };
                case "cmis:folder":
                case "cmis:policy": return new JObject { ["id"] = typeId, ["baseId"] = typeId };
                case POLICY_TYPE: return new JObject { ["id"] = typeId, ["baseId"] = "cmis:policy" };
                case WATCHED_TYPE when _watchPlugin: return new JObject { ["id"] = typeId, ["baseId"] = "cmis:secondary" };
                default: return null;
            }
        }

        private static string Create(JObject arguments, string baseType, string user)
        {
            var parentId = Get((string)arguments["folderId"]);
            if (BaseType(parentId) != "cmis:folder") throw new ServerException(400, "The parent is not a folder");
            var properties = (JObject)arguments["properties"];
            var name = (string)properties["cmis:name"]?[0];
            var typeId = (string)properties["cmis:objectTypeId"]?[0] ?? baseType;
            if ((string)TypeDefinition(typeId)?["baseId"] != baseType) throw new ServerException(400, "Type " + typeId + " is not a " + baseType);
            CheckName(parentId, name);

            var id = Guid.NewGuid().ToString("N");
            _index.Objects[id] = NewObject(id, parentId, name, baseType, typeId, user);
            properties.Remove("cmis:name");
            properties.Remove("cmis:objectTypeId");
            UpdateProperties(id, properties);
            return id;
        }

        private static StoredObject NewObject(string id, string parentId, string name, string baseType, string typeId, string user)
        {
            var now = new JArray(DateTime.Now);
            return new StoredObject
            {
                ParentId = parentId,
                Properties = new JObject
                {
                    ["cmis:objectId"] = new JArray(id), ["cmis:name"] = new JArray(name), ["cmis:baseTypeId"] = new JArray(baseType),
                    ["cmis:objectTypeId"] = new JArray(typeId), ["cmis:createdBy"] = new JArray(user),
                    ["cmis:creationDate"] = now, ["cmis:lastModificationDate"] = now.DeepClone()
                }
            };
        }

        /// <summary>
        /// Sets the given properties; the watchers need the watched secondary type, which exists only with the
        /// watch plugin.
        /// </summary>
        private static void UpdateProperties(string id, JObject properties)
        {
            var stored = _index.Objects[id].Properties;
            if (properties["cmis:name"] != null && (string)properties["cmis:name"][0] != (string)stored["cmis:name"][0])
            {
                if (id == ROOT_ID) throw new ServerException(409, "The root folder cannot be renamed");
                CheckName(_index.Objects[id].ParentId, (string)properties["cmis:name"][0]);
            }
            if (properties[SECONDARY_TYPES] != null)
            {
                var secondaryTypes = properties[SECONDARY_TYPES].Select(type => (string)type).Distinct().ToList();
                foreach (var type in secondaryTypes.Where(type => (string)TypeDefinition(type)?["baseId"] != "cmis:secondary"))
                {
                    throw new ServerException(400, type + " is not a secondary type");
                }
                properties[SECONDARY_TYPES] = new JArray(secondaryTypes);
            }
            var watched = (properties[SECONDARY_TYPES] ?? stored[SECONDARY_TYPES])?.Any(type => (string)type == WATCHED_TYPE) == true;
            if (properties[WATCHERS] != null && !watched) throw new ServerException(400, WATCHERS + " needs the secondary type " + WATCHED_TYPE);

            // Every given property is copied as sent, so cmis:objectId, cmis:baseTypeId,
            // cmis:createdBy and cmis:objectTypeId can be overwritten, and
            // cmis:lastModificationDate keeps its creation value. A CMIS repository treats these
            // as read-only and updates the modification date itself.
            foreach (var property in properties.Properties()) stored[property.Name] = property.Value.DeepClone();
        }

        private static void CheckName(string parentId, string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(new[] { '/', '\\' }) >= 0) throw new ServerException(400, "Invalid name '" + name + "'");
            if (Children(parentId).Any(child => Name(child) == name))
            {
                throw new ServerException(409, "An object named '" + name + "' already exists in " + PathOf(parentId));
            }
        }

        private static void Remove(string id)
        {
            foreach (var child in Children(id).ToList()) Remove(child);
            _index.Objects.Remove(id);
            if (File.Exists(ContentFile(id))) File.Delete(ContentFile(id));
        }

        private static string FindByPath(string path)
        {
            var id = ROOT_ID;
            // Backslashes count as separators too: under Mono's path mapping the add-in's paths can carry them.
            foreach (var name in path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                id = Children(id).FirstOrDefault(child => Name(child) == name);
                if (id == null) throw new ServerException(404, "Object not found: " + path);
            }
            return id;
        }

        private static string Get(string id)
        {
            if (id == null || !_index.Objects.ContainsKey(id)) throw new ServerException(404, "Object not found: " + id);
            return id;
        }

        private static IEnumerable<string> Children(string parentId) =>
            _index.Objects.Where(entry => entry.Value.ParentId == parentId).Select(entry => entry.Key);

        private static string Name(string id) => (string)_index.Objects[id].Properties["cmis:name"][0];

        private static string BaseType(string id) => (string)_index.Objects[id].Properties["cmis:baseTypeId"][0];

        private static string PathOf(string id) =>
            id == ROOT_ID ? "/" : PathOf(_index.Objects[id].ParentId).TrimEnd('/') + "/" + Name(id);

        private static string ContentFile(string id) => Path.Combine(_dataFolder, "content", id);

        private static JObject ToJson(string id)
        {
            var properties = (JObject)_index.Objects[id].Properties.DeepClone();
            if (BaseType(id) == "cmis:folder") properties["cmis:path"] = new JArray(PathOf(id));
            return new JObject { ["properties"] = properties, ["policyIds"] = new JArray(_index.Objects[id].PolicyIds) };
        }

        private static void Save() =>
            File.WriteAllText(Path.Combine(_dataFolder, "index.json"), JsonConvert.SerializeObject(_index, Formatting.Indented));

        private static void SendJson(HttpListenerContext context, JObject json) =>
            Send(context, 200, Encoding.UTF8.GetBytes(json.ToString(Formatting.None)), "application/json; charset=utf-8");

        private static void Send(HttpListenerContext context, int status, string text) =>
            Send(context, status, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");

        private static void Send(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            try
            {
                // An unread body (a refused upload) is read first, so the client gets to see the answer.
                context.Request.InputStream.CopyTo(Stream.Null);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }
    }
}
