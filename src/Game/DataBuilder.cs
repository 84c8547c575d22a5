/*
 * Serializes and deserializes a tree of six game data types in the protobuf wire format, as a
 * protobuf-net TypeModel with hand-written code for each type. GetKeyImpl turns a type into its
 * position in knownTypes, and Serialize and Deserialize switch on that position to the matching
 * Write or Read overload. Root holds one GameData and repeated Package messages, Package holds
 * repeated Level, Level holds repeated TileInfo, and TileInfo holds one SumArea, so one call
 * recurses down the whole tree. Writers leave out null references, zero integers and false
 * booleans. Readers create their object on the first field and append repeated entries to any
 * array already present.
 */
using ProtoBuf.Meta;

public sealed class DataBuilder : TypeModel {
    /// <summary>
    /// The array order is the key contract: GameData is 0 through TileInfo at 5, and the case
    /// labels in Serialize and Deserialize use the same numbers, so inserting or reordering a type
    /// here means renumbering both switches.
    /// </summary>
    private static readonly System.Type[] knownTypes = new System.Type[] { typeof(Data.GameData), typeof(Data.Level), typeof(Data.Package), typeof(Data.Root), typeof(Data.SumArea), typeof(Data.TileInfo) };

    /// <summary>
    /// Only the exact type is accepted; a subclass instance goes to ThrowUnexpectedSubtype instead
    /// of being written with fields this method does not know about.
    /// </summary>
    private static void Write(Data.GameData obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.GameData)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.GameData), obj.GetType());
		}
		string key = obj.key;
		// A null key writes no field 1 at all, so a reader leaves key at whatever the target
		// object already holds.
		if (key != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(key, dest);
		}
	}

    /// <summary>
    /// Reads fields until ReadFieldHeader returns 0 or less, which ends the message or the current
    /// sub-item. The object is created lazily on the first field and registered with NoteObject
    /// before its contents are read. If there are no fields at all, it is created after the loop,
    /// so the method never returns null.
    /// </summary>
    private static Data.GameData Read(Data.GameData obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.GameData();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string key = source.ReadString();
				// An absent string keeps the existing key; a duplicate field 1 overwrites, so the
				// last value wins.
				if (key != null) {
					obj.key = key;
				}
				break;
			default:
				if (obj == null) {
					obj = new Data.GameData();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Unknown field numbers are skipped, so data written with extra fields still
				// loads.
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.GameData();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    /// <summary>
    /// Writes key as field 1, index as field 2 and each TileInfo as a length-delimited field 3.
    /// </summary>
    private static void Write(Data.Level obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Level)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Level), obj.GetType());
		}
		string key = obj.key;
		if (key != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(key, dest);
		}
		int index = obj.index;
		// A zero index is not written; on reading it stays at the int default of 0, so the value
		// still round-trips.
		if (index != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(index, dest);
		}
		Data.TileInfo[] tileInfos = obj.tileInfos;
		if (tileInfos != null) {
			for (int i = 0; i < tileInfos.Length; i++) {
				Data.TileInfo item = tileInfos[i];
				// Null array slots are dropped, so an array [a, null, b] reads back as [a, b] with
				// shifted positions.
				if (item != null) {
					ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
					// WireType.String together with StartSubItem and EndSubItem length-prefixes
					// the nested TileInfo, so the reader can bound its Read loop to that one
					// entry.
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

    private static Data.Level Read(Data.Level obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string key = source.ReadString();
				if (key != null) {
					obj.key = key;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Plain assignment, so a repeated field 2 keeps the last value read.
				obj.index = source.ReadInt32();
				break;
			case 3:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Repeated TileInfo entries are collected into a list and then appended after the
				// existing array instead of replacing it.
				Data.TileInfo[] old = obj.tileInfos;
				System.Collections.Generic.List<Data.TileInfo> list = new System.Collections.Generic.List<Data.TileInfo>();
				int num = source.FieldNumber;
				// TryReadFieldHeader consumes the next header only when it is field 3 again, so
				// one pass gathers a run of adjacent entries; a later, separate run reaches this
				// case again and is appended in turn.
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					// Each entry is read with null, so every element is a fresh TileInfo and not
					// merged into an old one.
					list.Add(Read((Data.TileInfo)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if (old == null) {
					oldCount = 0;
				}
				else {
					oldCount = old.Length;
				}
				// Example: an existing array of 2 plus 3 new entries gives a merged array of 5,
				// with old items at 0 to 1 and new ones at 2 to 4.
				Data.TileInfo[] merged = new Data.TileInfo[oldCount + list.Count];
				if (oldCount != 0) {
					old.CopyTo(merged, 0);
				}
				list.CopyTo(merged, oldCount);
				obj.tileInfos = merged;
				break;
			default:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.Level();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    /// <summary>
    /// Package uses field numbers 1, 2, 3 and then 10 for levels; numbers 4 to 9 are not used, and
    /// the reader must match these exact numbers.
    /// </summary>
    private static void Write(Data.Package obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Package)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Package), obj.GetType());
		}
		string key = obj.key;
		if (key != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(key, dest);
		}
		string id = obj.id;
		if (id != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(id, dest);
		}
		string name = obj.name;
		if (name != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(name, dest);
		}
		Data.Level[] levels = obj.levels;
		if (levels != null) {
			for (int i = 0; i < levels.Length; i++) {
				Data.Level item = levels[i];
				if (item != null) {
					// Each non-null Level becomes its own length-delimited field 10, nested
					// through the Level writer, which in turn nests its tiles.
					ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

    /// <summary>
    /// Same lazy-create, skip-unknown pattern as the other readers, with string fields 1 to 3 and
    /// repeated levels in field 10.
    /// </summary>
    private static Data.Package Read(Data.Package obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string key = source.ReadString();
				if (key != null) {
					obj.key = key;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string id = source.ReadString();
				if (id != null) {
					obj.id = id;
				}
				break;
			case 3:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string name = source.ReadString();
				if (name != null) {
					obj.name = name;
				}
				break;
			case 10:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Levels read here are appended after any already in obj.levels, following the
				// same merge as tileInfos in the Level reader.
				Data.Level[] old = obj.levels;
				System.Collections.Generic.List<Data.Level> list = new System.Collections.Generic.List<Data.Level>();
				int num = source.FieldNumber;
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					// Each Level is read into a new object, and that call recursively reads all of
					// its tiles inside this sub-item.
					list.Add(Read((Data.Level)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if (old == null) {
					oldCount = 0;
				}
				else {
					oldCount = old.Length;
				}
				Data.Level[] merged = new Data.Level[oldCount + list.Count];
				if (oldCount != 0) {
					old.CopyTo(merged, 0);
				}
				list.CopyTo(merged, oldCount);
				obj.levels = merged;
				break;
			default:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.Package();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    /// <summary>
    /// Root's GameData is a single nested message in field 1; packages are repeated as field 2,
    /// with null slots skipped.
    /// </summary>
    private static void Write(Data.Root obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Root)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
		}
		Data.GameData gameData = obj.gameData;
		if (gameData != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(gameData, dest);
			Write(gameData, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		Data.Package[] packages = obj.packages;
		if (packages != null) {
			for (int i = 0; i < packages.Length; i++) {
				Data.Package item = packages[i];
				if (item != null) {
					ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

    private static Data.Root Read(Data.Root obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.Root();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(source);
				// Unlike the repeated fields, the existing gameData is passed in, so a second
				// field 1 merges into the same object instead of replacing it.
				Data.GameData gameData = Read(obj.gameData, source);
				ProtoBuf.ProtoReader.EndSubItem(token2, source);
				// The GameData reader returns either the instance passed in or a new one, so this
				// assignment always stores a GameData object.
				if (gameData != null) {
					obj.gameData = gameData;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Root();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				Data.Package[] old = obj.packages;
				System.Collections.Generic.List<Data.Package> list = new System.Collections.Generic.List<Data.Package>();
				int num = source.FieldNumber;
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					// Each Package is read fresh, and that read pulls in its levels and their
					// tiles.
					list.Add(Read((Data.Package)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if (old == null) {
					oldCount = 0;
				}
				else {
					oldCount = old.Length;
				}
				// Packages from this run go after the existing ones; with old null the merged
				// array is just the new list.
				Data.Package[] merged = new Data.Package[oldCount + list.Count];
				if (oldCount != 0) {
					old.CopyTo(merged, 0);
				}
				list.CopyTo(merged, oldCount);
				obj.packages = merged;
				break;
			default:
				if (obj == null) {
					obj = new Data.Root();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.Root();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    /// <summary>
    /// SumArea holds a key plus six directional integers in fields 2 to 7; each is written only
    /// when nonzero, since protobuf readers treat a missing field as 0.
    /// </summary>
    private static void Write(Data.SumArea obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.SumArea)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.SumArea), obj.GetType());
		}
		string key = obj.key;
		if (key != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(key, dest);
		}
		int up = obj.up;
		if (up != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(up, dest);
		}
		int upRight = obj.upRight;
		if (upRight != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(upRight, dest);
		}
		int downRight = obj.downRight;
		if (downRight != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(downRight, dest);
		}
		int down = obj.down;
		if (down != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(down, dest);
		}
		int downLeft = obj.downLeft;
		if (downLeft != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(downLeft, dest);
		}
		int upLeft = obj.upLeft;
		if (upLeft != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(upLeft, dest);
		}
	}

    /// <summary>
    /// Each directional field is a single assignment, so duplicates keep the last value, and
    /// missing fields leave the current value, which is 0 on a new object.
    /// </summary>
    private static Data.SumArea Read(Data.SumArea obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string key = source.ReadString();
				if (key != null) {
					obj.key = key;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.up = source.ReadInt32();
				break;
			case 3:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.upRight = source.ReadInt32();
				break;
			case 4:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.downRight = source.ReadInt32();
				break;
			case 5:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.down = source.ReadInt32();
				break;
			case 6:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.downLeft = source.ReadInt32();
				break;
			case 7:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.upLeft = source.ReadInt32();
				break;
			default:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.SumArea();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    /// <summary>
    /// TileInfo is the widest message, with fields 1 to 10 mixing strings, integers, one nested
    /// SumArea and one boolean.
    /// </summary>
    private static void Write(Data.TileInfo obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.TileInfo)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.TileInfo), obj.GetType());
		}
		string key = obj.key;
		if (key != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(key, dest);
		}
		int index = obj.index;
		if (index != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(index, dest);
		}
		int x = obj.x;
		if (x != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(x, dest);
		}
		int y = obj.y;
		if (y != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(y, dest);
		}
		Data.SumArea sumArea = obj.sumArea;
		// A null sumArea writes nothing, and a reader then leaves that field null on a new
		// TileInfo.
		if (sumArea != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(sumArea, dest);
			Write(sumArea, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		bool isActive = obj.isActive;
		// Only true is written; false is the default and is left out, so the reader's value stays
		// false.
		if (isActive) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(isActive, dest);
		}
		int answer = obj.answer;
		if (answer != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(answer, dest);
		}
		int fixedDice = obj.fixedDice;
		if (fixedDice != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(fixedDice, dest);
		}
		int mirrorGroup = obj.mirrorGroup;
		if (mirrorGroup != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(mirrorGroup, dest);
		}
		int mysteryGroup = obj.mysteryGroup;
		if (mysteryGroup != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(mysteryGroup, dest);
		}
	}

    /// <summary>
    /// Reads TileInfo fields 1 to 10 with the same lazy creation and NoteObject registration;
    /// integer and boolean fields overwrite on repeats.
    /// </summary>
    private static Data.TileInfo Read(Data.TileInfo obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string key = source.ReadString();
				if (key != null) {
					obj.key = key;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.index = source.ReadInt32();
				break;
			case 3:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.x = source.ReadInt32();
				break;
			case 4:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.y = source.ReadInt32();
				break;
			case 5:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
				// The current sumArea is handed to the SumArea reader, so a repeated field 5
				// merges its directions into one object instead of creating a second.
				Data.SumArea sumArea = Read(obj.sumArea, source);
				ProtoBuf.ProtoReader.EndSubItem(token, source);
				if (sumArea != null) {
					obj.sumArea = sumArea;
				}
				break;
			case 6:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// ReadBoolean reads the varint written by WriteBoolean in the writer for field 6.
				obj.isActive = source.ReadBoolean();
				break;
			case 7:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.answer = source.ReadInt32();
				break;
			case 8:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.fixedDice = source.ReadInt32();
				break;
			case 9:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.mirrorGroup = source.ReadInt32();
				break;
			case 10:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				obj.mysteryGroup = source.ReadInt32();
				break;
			default:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				source.SkipField();
				break;
		}
		if (obj == null) {
			obj = new Data.TileInfo();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

	/// <summary>
	/// Array.IndexOf returns -1 for a type not in knownTypes, which then matches no case in
	/// Serialize or Deserialize.
	/// </summary>
	protected override int GetKeyImpl(System.Type type) {
		return System.Array.IndexOf(knownTypes, type);
	}

	/// <summary>
	/// The key is the index from GetKeyImpl, and the cast must agree with it; a key outside 0 to 5
	/// writes nothing.
	/// </summary>
	protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) {
		switch (key) {
			case 0:
				Write((Data.GameData)value, dest);
				break;
			case 1:
				Write((Data.Level)value, dest);
				break;
			case 2:
				Write((Data.Package)value, dest);
				break;
			case 3:
				Write((Data.Root)value, dest);
				break;
			case 4:
				Write((Data.SumArea)value, dest);
				break;
			case 5:
				Write((Data.TileInfo)value, dest);
				break;
		}
	}

	/// <summary>
	/// The object passed in may be null, which creates a new instance, or an existing one to merge
	/// into. A key outside 0 to 5 returns null without reading.
	/// </summary>
	protected override object Deserialize(int key, object obj, ProtoBuf.ProtoReader source) {
		switch (key) {
			case 0:
				return Read((Data.GameData)obj, source);
			case 1:
				return Read((Data.Level)obj, source);
			case 2:
				return Read((Data.Package)obj, source);
			case 3:
				return Read((Data.Root)obj, source);
			case 4:
				return Read((Data.SumArea)obj, source);
			case 5:
				return Read((Data.TileInfo)obj, source);
		}
		return null;
	}
}
