using ProtoBuf.Meta;

public sealed class DataBuilder : TypeModel {
    /// <summary>
    /// Order matters: each index here is the key used by the dispatch switches below (GameData=0 …
    /// TileInfo=5). Append new types at the end and add matching cases.
    /// </summary>
    private static readonly System.Type[] knownTypes = new System.Type[] { typeof(Data.GameData), typeof(Data.Level), typeof(Data.Package), typeof(Data.Root), typeof(Data.SumArea), typeof(Data.TileInfo) };

    private static void Write(Data.GameData obj, ProtoBuf.ProtoWriter dest) {
		// Only the exact type is accepted. A subclass is rejected because its extra members have
		// no field numbers here.
		if (obj.GetType() != typeof(Data.GameData)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.GameData), obj.GetType());
		}
		string tmp = obj.key;
		// A null key writes nothing. On read, an absent field leaves the member at whatever the
		// object already holds.
		if (tmp != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp, dest);
		}
	}

    private static Data.GameData Read(Data.GameData obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				// The object is created lazily on the first field so that a caller-supplied
				// instance is filled in place. NoteObject registers a new instance with the reader
				// as soon as it exists.
				if (obj == null) {
					obj = new Data.GameData();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp = source.ReadString();
				if (tmp != null) {
					obj.key = tmp;
				}
				break;
			default:
				if (obj == null) {
					obj = new Data.GameData();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Unknown field numbers are skipped, so data written with extra fields can still
				// be read by this model.
				source.SkipField();
				break;
		}
		// An empty message (no fields) still yields a new, registered instance, so Read never
		// returns null.
		if (obj == null) {
			obj = new Data.GameData();
			ProtoBuf.ProtoReader.NoteObject(obj, source);
		}
		return obj;
	}

    private static void Write(Data.Level obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Level)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Level), obj.GetType());
		}
		string tmp = obj.key;
		if (tmp != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp, dest);
		}
		int tmp2 = obj.index;
		// Zero is never written, since it is the int default. A zero index and an absent one
		// therefore read back the same way.
		if (tmp2 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp2, dest);
		}
		Data.TileInfo[] arrTmp = obj.tileInfos;
		if (arrTmp != null) {
			for (int i = 0; i < arrTmp.Length; i++) {
				Data.TileInfo item = arrTmp[i];
				// Null array entries are dropped. For example, [a, null, b] reads back as [a, b],
				// so indices after a null shift down by one.
				if (item != null) {
					ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
					// Each tile is written as a length-delimited sub-message (WireType.String).
					// StartSubItem/EndSubItem must pair up so that the length prefix is patched
					// correctly.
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
				string tmp = source.ReadString();
				if (tmp != null) {
					obj.key = tmp;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp2 = source.ReadInt32();
				obj.index = tmp2;
				break;
			case 3:
				if (obj == null) {
					obj = new Data.Level();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Repeated field 3 is merged, not replaced: tiles already on the level stay first
				// and newly read tiles are appended. For example, 2 existing tiles plus 3 read
				// here gives an array of 5, with the new ones at indices 2 to 4.
				Data.TileInfo[] old = obj.tileInfos;
				Data.TileInfo[] old2;
				System.Collections.Generic.List<Data.TileInfo> list = new System.Collections.Generic.List<Data.TileInfo>();
				int num = source.FieldNumber;
				// Consecutive tiles share field number 3, so one pass drains the whole run.
				// TryReadFieldHeader stops at the first header with a different number. A later
				// run of field 3 re-enters this case and appends again.
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					// Each tile is always read into a fresh object (null passed in), so a tile
					// never reuses an existing element of tileInfos.
					list.Add(Read((Data.TileInfo)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if ((old2 = old) == null) {
					oldCount = 0;
				}
				else {
					oldCount = old2.Length;
				}
				num = oldCount;
				Data.TileInfo[] arrTmp2 = new Data.TileInfo[oldCount + list.Count];
				if (num != 0) {
					old.CopyTo(arrTmp2, 0);
				}
				list.CopyTo(arrTmp2, num);
				Data.TileInfo[] arrTmp = null;
				arrTmp = arrTmp2;
				if (arrTmp != null) {
					obj.tileInfos = arrTmp;
				}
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

    private static void Write(Data.Package obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Package)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Package), obj.GetType());
		}
		string tmp = obj.key;
		if (tmp != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp, dest);
		}
		string tmp2 = obj.id;
		if (tmp2 != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp2, dest);
		}
		string tmp3 = obj.name;
		if (tmp3 != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp3, dest);
		}
		Data.Level[] arrTmp = obj.levels;
		if (arrTmp != null) {
			for (int i = 0; i < arrTmp.Length; i++) {
				Data.Level item = arrTmp[i];
				if (item != null) {
					// Levels use field 10, not 4. Fields 4 to 9 carry nothing for Package, and the
					// reader's case 10 must keep using the same number.
					ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, dest);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(item, dest);
					Write(item, dest);
					ProtoBuf.ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

    private static Data.Package Read(Data.Package obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp = source.ReadString();
				if (tmp != null) {
					obj.key = tmp;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp2 = source.ReadString();
				if (tmp2 != null) {
					obj.id = tmp2;
				}
				break;
			case 3:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp3 = source.ReadString();
				if (tmp3 != null) {
					obj.name = tmp3;
				}
				break;
			case 10:
				if (obj == null) {
					obj = new Data.Package();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				Data.Level[] old = obj.levels;
				Data.Level[] old2;
				System.Collections.Generic.List<Data.Level> list = new System.Collections.Generic.List<Data.Level>();
				int num = source.FieldNumber;
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					list.Add(Read((Data.Level)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if ((old2 = old) == null) {
					oldCount = 0;
				}
				else {
					oldCount = old2.Length;
				}
				num = oldCount;
				Data.Level[] arrTmp2 = new Data.Level[oldCount + list.Count];
				if (num != 0) {
					old.CopyTo(arrTmp2, 0);
				}
				list.CopyTo(arrTmp2, num);
				Data.Level[] arrTmp = null;
				arrTmp = arrTmp2;
				if (arrTmp != null) {
					obj.levels = arrTmp;
				}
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

    private static void Write(Data.Root obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.Root)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
		}
		Data.GameData tmp4 = obj.gameData;
		if (tmp4 != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(tmp4, dest);
			Write(tmp4, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
		}
		Data.Package[] arrTmp3 = obj.packages;
		if (arrTmp3 != null) {
			for (int i = 0; i < arrTmp3.Length; i++) {
				Data.Package item = arrTmp3[i];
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
				// The existing gameData is passed in, so fields read here overwrite into the same
				// object instead of replacing it. If a second field 1 appears, it merges into the
				// first.
				Data.GameData tmp3 = obj.gameData;
				ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(source);
				Data.GameData tmp4 = Read(tmp3, source);
				ProtoBuf.ProtoReader.EndSubItem(token2, source);
				Data.GameData tmp = tmp4;
				if (tmp != null) {
					obj.gameData = tmp;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.Root();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// Same merge rule as for levels and tiles: packages already present are kept and
				// newly read ones are appended after them.
				Data.Package[] old = obj.packages;
				Data.Package[] old2;
				System.Collections.Generic.List<Data.Package> list = new System.Collections.Generic.List<Data.Package>();
				int num = source.FieldNumber;
				do {
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
					list.Add(Read((Data.Package)null, source));
					ProtoBuf.ProtoReader.EndSubItem(token, source);
				}
				while (source.TryReadFieldHeader(num));
				int oldCount;
				if ((old2 = old) == null) {
					oldCount = 0;
				}
				else {
					oldCount = old2.Length;
				}
				num = oldCount;
				Data.Package[] arrTmp2 = new Data.Package[oldCount + list.Count];
				if (num != 0) {
					old.CopyTo(arrTmp2, 0);
				}
				list.CopyTo(arrTmp2, num);
				Data.Package[] arrTmp = null;
				arrTmp = arrTmp2;
				if (arrTmp != null) {
					obj.packages = arrTmp;
				}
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

    private static void Write(Data.SumArea obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.SumArea)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.SumArea), obj.GetType());
		}
		string tmp = obj.key;
		if (tmp != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp, dest);
		}
		// All six directions are written only when non-zero, so a direction with value 0 is absent
		// on the wire and keeps the object's existing value on read.
		int tmp2 = obj.up;
		if (tmp2 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp2, dest);
		}
		int tmp3 = obj.upRight;
		if (tmp3 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp3, dest);
		}
		int tmp4 = obj.downRight;
		if (tmp4 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp4, dest);
		}
		int tmp5 = obj.down;
		if (tmp5 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp5, dest);
		}
		int tmp6 = obj.downLeft;
		if (tmp6 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp6, dest);
		}
		int tmp7 = obj.upLeft;
		if (tmp7 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp7, dest);
		}
	}

    private static Data.SumArea Read(Data.SumArea obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp = source.ReadString();
				if (tmp != null) {
					obj.key = tmp;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp2 = source.ReadInt32();
				obj.up = tmp2;
				break;
			case 3:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp3 = source.ReadInt32();
				obj.upRight = tmp3;
				break;
			case 4:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp4 = source.ReadInt32();
				obj.downRight = tmp4;
				break;
			case 5:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp5 = source.ReadInt32();
				obj.down = tmp5;
				break;
			case 6:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp6 = source.ReadInt32();
				obj.downLeft = tmp6;
				break;
			case 7:
				if (obj == null) {
					obj = new Data.SumArea();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp7 = source.ReadInt32();
				obj.upLeft = tmp7;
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

    private static void Write(Data.TileInfo obj, ProtoBuf.ProtoWriter dest) {
		if (obj.GetType() != typeof(Data.TileInfo)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Data.TileInfo), obj.GetType());
		}
		string tmp = obj.key;
		if (tmp != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, dest);
			ProtoBuf.ProtoWriter.WriteString(tmp, dest);
		}
		int tmp2 = obj.index;
		if (tmp2 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp2, dest);
		}
		int tmp3 = obj.x;
		if (tmp3 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp3, dest);
		}
		int tmp4 = obj.y;
		if (tmp4 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp4, dest);
		}
		Data.SumArea tmp5 = obj.sumArea;
		if (tmp5 != null) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, dest);
			ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(tmp5, dest);
			Write(tmp5, dest);
			ProtoBuf.ProtoWriter.EndSubItem(token, dest);
		}
		bool tmp6 = obj.isActive;
		// Only true is written, so false and absent both decode as the default false.
		if (tmp6) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteBoolean(tmp6, dest);
		}
		int tmp7 = obj.answer;
		if (tmp7 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp7, dest);
		}
		int tmp8 = obj.fixedDice;
		if (tmp8 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp8, dest);
		}
		int tmp9 = obj.mirrorGroup;
		if (tmp9 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp9, dest);
		}
		int tmp10 = obj.mysteryGroup;
		if (tmp10 != default(int)) {
			ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Variant, dest);
			ProtoBuf.ProtoWriter.WriteInt32(tmp10, dest);
		}
	}

    private static Data.TileInfo Read(Data.TileInfo obj, ProtoBuf.ProtoReader source) {
		int fieldNumber;
		while ((fieldNumber = source.ReadFieldHeader()) > 0)
		switch (fieldNumber) {
			case 1:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				string tmp = source.ReadString();
				if (tmp != null) {
					obj.key = tmp;
				}
				break;
			case 2:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp2 = source.ReadInt32();
				obj.index = tmp2;
				break;
			case 3:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp3 = source.ReadInt32();
				obj.x = tmp3;
				break;
			case 4:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp4 = source.ReadInt32();
				obj.y = tmp4;
				break;
			case 5:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				// The current sumArea is passed to Read so repeated field 5 data merges into one
				// object. A sumArea is created only when it is absent.
				Data.SumArea tmp5 = obj.sumArea;
				ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(source);
				Data.SumArea tmp7 = Read(tmp5, source);
				ProtoBuf.ProtoReader.EndSubItem(token2, source);
				Data.SumArea tmp6 = tmp7;
				if (tmp6 != null) {
					obj.sumArea = tmp6;
				}
				break;
			case 6:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				bool tmp8 = source.ReadBoolean();
				obj.isActive = tmp8;
				break;
			case 7:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp9 = source.ReadInt32();
				obj.answer = tmp9;
				break;
			case 8:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp10 = source.ReadInt32();
				obj.fixedDice = tmp10;
				break;
			case 9:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp11 = source.ReadInt32();
				obj.mirrorGroup = tmp11;
				break;
			case 10:
				if (obj == null) {
					obj = new Data.TileInfo();
					ProtoBuf.ProtoReader.NoteObject(obj, source);
				}
				int tmp12 = source.ReadInt32();
				obj.mysteryGroup = tmp12;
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
	/// A type's key is its position in knownTypes, and Serialize and Deserialize switch on those
	/// same positions, so reordering or inserting into this array changes which Write/Read runs for
	/// a key. Unknown types get -1 from IndexOf and so match no case.
	/// </summary>
	protected override int GetKeyImpl(System.Type type) {
		return System.Array.IndexOf(knownTypes, type);
	}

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
		// Keys outside 0 to 5 give null; no object is read and the stream is not advanced.
		return null;
	}
}
