// Stand-in for the game's server (not the real one): its store. Users, levels and their counters
// are kept in store.json, the levels' pictures in pictures/, both in the data folder. A new
// folder starts from the seed the program carries (a few levels by three authors).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    internal class User
    {
        public int userId { get; set; }
        public int authType { get; set; }
        public string uniqId { get; set; } = "";
        public string userNick { get; set; } = "";
        /// <summary>A picture in the store, or empty when the user came with a profile URL.</summary>
        public string avatar { get; set; } = "";
        public string profileUrl { get; set; } = "";
        public string email { get; set; } = "";
    }

    internal class Level
    {
        public int levelId { get; set; }
        public int userId { get; set; }
        public string pic1 { get; set; }
        public string pic2 { get; set; }
        /// <summary>The differences as uploaded: [{"pos": [[x, y], [x, y]]}, ...], one point a picture.</summary>
        public JsonArray ext { get; set; }
        public int likeCount { get; set; }
        public int playCount { get; set; }
        public int status { get; set; }
        public long created { get; set; }
    }

    internal sealed class Store
    {
        const string SeedPrefix = "seed/";
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true };

        class Data
        {
            public List<User> users { get; set; } = new List<User>();
            public List<Level> levels { get; set; } = new List<Level>();
        }

        readonly string file;
        readonly Data data;

        public string PictureDir { get; }

        public Store(string dir)
        {
            file = Path.Combine(dir, "store.json");
            PictureDir = Path.Combine(dir, "pictures");
            Directory.CreateDirectory(PictureDir);
            if (!File.Exists(file)) Seed(dir);
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file));
        }

        /// <summary>Copies the seed's store file and pictures into a new data folder.</summary>
        static void Seed(string dir)
        {
            var assembly = typeof(Store).Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(SeedPrefix)))
            {
                var target = Path.Combine(dir, name.Substring(SeedPrefix.Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using var from = assembly.GetManifestResourceStream(name);
                using var to = File.Create(target);
                from.CopyTo(to);
            }
        }

        void Save()
        {
            File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(data, options));
            File.Move(file + ".tmp", file, true);
        }

        public IReadOnlyList<User> Users => data.users;
        public IReadOnlyList<Level> Levels => data.levels;

        public User FindUser(int id) => data.users.FirstOrDefault(u => u.userId == id);
        public Level FindLevel(int id) => data.levels.FirstOrDefault(l => l.levelId == id);

        /// <summary>The user of that sign-in, added on first sign-in, with the name and picture given.</summary>
        public User Login(int authType, string uniqId, string nick, string profileUrl, string email)
        {
            var user = data.users.FirstOrDefault(u => u.authType == authType && u.uniqId == uniqId && uniqId != "");
            if (user == null)
            {
                user = new User { userId = data.users.Select(u => u.userId).DefaultIfEmpty(0).Max() + 1, authType = authType, uniqId = uniqId };
                data.users.Add(user);
            }
            user.userNick = nick;
            user.profileUrl = profileUrl;
            user.email = email;
            Save();
            return user;
        }

        /// <summary>A new level from its two pictures (file extensions kept) and its differences.</summary>
        public Level AddLevel(int userId, byte[] pic1, string ext1, byte[] pic2, string ext2, JsonArray ext, int status, long now)
        {
            int id = data.levels.Select(l => l.levelId).DefaultIfEmpty(0).Max() + 1;
            var level = new Level
            {
                levelId = id, userId = userId, pic1 = $"level_{id}_a{ext1}", pic2 = $"level_{id}_b{ext2}",
                ext = ext, status = status, created = now,
            };
            File.WriteAllBytes(Path.Combine(PictureDir, level.pic1), pic1);
            File.WriteAllBytes(Path.Combine(PictureDir, level.pic2), pic2);
            data.levels.Add(level);
            Save();
            return level;
        }

        /// <summary>Counts a like (type 1) or a play (type 2) of the level.</summary>
        public void Count(Level level, int type)
        {
            if (type == 1) level.likeCount++;
            else level.playCount++;
            Save();
        }
    }
}
