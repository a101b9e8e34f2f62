/*
 * Encodes and decodes short byte frames for commands. Byte 0 holds the Command value and any
 * payload starts at offset 1. Each subclass carries one command and has two constructors: one
 * reads a received frame and the other takes values to send. GenerateBits writes the same layout
 * back out. BluethParamsFactory.Prase reads byte 0, picks the matching subclass, and returns it
 * only when that object's IsValid flag was set, so callers get either a filled object or null.
 * Multi-byte fields go through BitConverter, which uses the host byte order, so both ends must
 * share that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for every command object. A subclass constructor sets type and isValid; a frame that fails
/// its length check leaves both at these defaults.
/// </summary>
public class BluethParams {
    /// <summary>
    /// Stays false when a frame is too short, and the factory turns such an object into null.
    /// </summary>
    protected bool isValid = false;
    protected Command type = Command.Cancel;
    public Command Type { get { return type; } }
    public bool IsValid { get { return isValid; } }
    /// <summary>
    /// The base returns null. Each subclass here overrides it to produce the command byte followed
    /// by its payload.
    /// </summary>
    public virtual byte[] GenerateBits()
    {
        return null;
    }
}

/// <summary>
/// A command with no payload: the whole frame is the single command byte.
/// </summary>
public class BluethParamsHeart : BluethParams {
    /// <summary>
    /// Reads nothing past byte 0, so the check only rejects an empty array. A null array would
    /// throw before the check, and the factory tests for null before calling this.
    /// </summary>
    public BluethParamsHeart(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsHeart data err");
            return;
        }
        type = Command.Heart;
        isValid = true;
    }

    /// <summary>
    /// Builds a Heart to send; no input can make it invalid.
    /// </summary>
    public BluethParamsHeart()
    {
        type = Command.Heart;
        isValid = true;
    }

    /// <summary>
    /// Produces a one-byte array holding the enum value cast to byte.
    /// </summary>
    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}

/// <summary>
/// Carries a position as three 32-bit floats at offsets 1, 5 and 9, making a 13-byte frame.
/// </summary>
public class BluethParamsSyncPoint : BluethParams
{
    float x;
    float y;
    float z;

    /// <summary>
    /// Needs 13 bytes: 1 command byte plus 3 × 4 float bytes. Longer arrays are accepted and their
    /// extra bytes ignored. Byte 0 is not compared with SyncPoint here, because the factory's
    /// switch already chose this class from it.
    /// </summary>
    public BluethParamsSyncPoint(byte[] data)
    {
        if (data.Length < 13)
        {
            Debug.LogError("BluethParamsSyncPoint data err");
            return;
        }
        x = BitConverter.ToSingle(data, 1);
        y = BitConverter.ToSingle(data, 5);
        z = BitConverter.ToSingle(data, 9);

        type = Command.SyncPoint;
        isValid = true;
    }

    public BluethParamsSyncPoint(Vector3 point)
    {
        x = point.x;
        y = point.y;
        z = point.z;

        type = Command.SyncPoint;
        isValid = true;
    }

    /// <summary>
    /// Builds a new Vector3 from the stored components on each read.
    /// </summary>
    public Vector3 Point
    {
        get
        {
            return new Vector3(x, y, z);
        }
    }
    /// <summary>
    /// Allocates 4 + 4 + 4 + 1 = 13 bytes and copies x, y, z to offsets 1, 5 and 9, the same
    /// offsets the decoding constructor reads, so a round trip returns the same floats.
    /// </summary>
    public override byte[] GenerateBits()
    {

        byte command = (byte)type;
        byte[] xB = BitConverter.GetBytes(x);
        byte[] yB = BitConverter.GetBytes(y);
        byte[] zB = BitConverter.GetBytes(z);
        byte[] result = new byte[xB.Length + yB.Length + zB.Length + 1];
        xB.CopyTo(result, 1);
        yB.CopyTo(result, 5);
        zB.CopyTo(result, 9);
        result[0] = command;
        return result;
    }
}
 
/// <summary>
/// Carries six integers, each packed into a single byte at offsets 1 to 6, making a 7-byte frame.
/// </summary>
public class BluethParamsSetOutLine : BluethParams
{
    public int level;
    public int targetId;
    public int item1SpriteId;
    public int item2SpriteId;
    public int item3SpriteId;
    public int item4SpriteId;

    /// <summary>
    /// Each field is read as an unsigned byte, so decoded values are always between 0 and 255.
    /// </summary>
    public BluethParamsSetOutLine(byte[] data)
    {

        if (data.Length < 7)
        {
            Debug.LogError("BluethParamsSetOutLine data err");
            return;
        }
        level = data[1];
        targetId = data[2];
        item1SpriteId= data[3];
        item2SpriteId= data[4];
        item3SpriteId= data[5];
        item4SpriteId= data[6];
        type = Command.SetOutLine;
        isValid = true;
    }

    /// <summary>
    /// Stores the values as given; the 0 to 255 limit only applies when GenerateBits narrows them.
    /// </summary>
    public BluethParamsSetOutLine(int level, int targetId, int item1SpriteId, int item2SpriteId, int item3SpriteId, int item4SpriteId)
    {
        this.level = level;
        this.targetId = targetId;
        this.item1SpriteId = item1SpriteId;
        this.item2SpriteId = item2SpriteId;
        this.item3SpriteId = item3SpriteId;
        this.item4SpriteId = item4SpriteId;
        type = Command.SetOutLine;
        isValid = true;
    }

    /// <summary>
    /// The byte casts keep only the low 8 bits: a level of 300 goes out as 44 and -1 as 255, so
    /// only values from 0 to 255 survive a round trip. Slot 0 is a placeholder until the command
    /// byte is written.
    /// </summary>
    public override byte[] GenerateBits()
    {

        byte command = (byte)type;

        byte[] data = { 0, (byte)level, (byte)targetId,
            (byte)item1SpriteId, (byte)item2SpriteId, (byte)item3SpriteId, (byte)item4SpriteId};
        data[0] = command;

        return data;
    }
}
/// <summary>
/// Carries four values as 16-bit integers at offsets 1, 3, 5 and 7, making a 9-byte frame. The bool
/// travels as a short.
/// </summary>
public class BluethParamsLiTiImage : BluethParams
{
    int imageId;
    int litiId;
    int level;
    bool isFar;

    public BluethParamsLiTiImage(byte[] data)
    {

        // Needs 1 command byte plus 4 × 2 payload bytes.
        if (data.Length < 9)
        {
            Debug.LogError("BluethParamsLiTiImage data err");
            return;
        }
        // Wire order is litiId, level, imageId, then isFar, which is not the field declaration
        // order. GenerateBits writes the same wire order.
        litiId= BitConverter.ToInt16(data, 1);
        level = BitConverter.ToInt16(data, 3);
        imageId = BitConverter.ToInt16(data, 5);
        // Only exactly 1 decodes as true; 0, 2 or any other value gives false.
        isFar = BitConverter.ToInt16(data, 7)==1;

        type = Command.SetLitiImage;
        isValid = true;
    }

    public BluethParamsLiTiImage(int litiId, int level, int imageId, bool isFar)
    {
        this.litiId = litiId;
        this.level = level;
        this.imageId = imageId;
        this.isFar = isFar;
        type = Command.SetLitiImage;
        isValid = true;
    }

    public int ImageId { get{ return imageId; } }
    public int LitiId { get { return litiId; } }
    public int Level { get { return level; } }
    public bool IsFar { get { return isFar; } }

    /// <summary>
    /// Each int is narrowed to short, which keeps its low 16 bits, so values outside -32768..32767
    /// wrap: 40000 is sent as -25536. The bool is sent as 1 or 0, and the array is 1 + 4 × 2 = 9
    /// bytes.
    /// </summary>
    public override byte[] GenerateBits()
    {

        byte command = (byte)type;
        byte[] litiIdBit = BitConverter.GetBytes((short)litiId);
        byte[] levelBit = BitConverter.GetBytes((short)level);
        byte[] imageIdBit = BitConverter.GetBytes((short)imageId);
        byte[] isFarBit = BitConverter.GetBytes((short)(isFar?1:0));
        byte[] result = new byte[1 + 8];
        litiIdBit.CopyTo(result, 1);
        levelBit.CopyTo(result, 3);
        imageIdBit.CopyTo(result, 5);
        isFarBit.CopyTo(result, 7);
        result[0] = command;
        return result;
    }
}

/// <summary>
/// Carries one 16-bit scene id at offset 1, making a 3-byte frame.
/// </summary>
public class BluethParamsOpenScene : BluethParams {
    int sceneId;

    public BluethParamsOpenScene(byte[] data)
    {
        // Needs the command byte plus two id bytes.
        if (data.Length < 3) {
            Debug.LogError("BluethParamsOpenScene data err");
            return;
        }
        // ToInt16 yields a signed value, so a decoded id is always within -32768..32767.
        sceneId = BitConverter.ToInt16(data, 1);

        type = Command.OpenScene;
        isValid = true;
    }

    public BluethParamsOpenScene(int sceneId)
    {
        this.sceneId = sceneId;
        type = Command.OpenScene;
        isValid = true;
    }

    public int SceneId
    {
        get
        {
            return sceneId;
        }
    }
    /// <summary>
    /// Out-of-range ids wrap when narrowed to short, as in the other 16-bit commands. The array is
    /// 2 + 1 = 3 bytes.
    /// </summary>
    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] idBit = BitConverter.GetBytes((short)sceneId);
        byte[] result = new byte[idBit.Length + 1];
        idBit.CopyTo(result, 1);
        result[0] = command;
        return result;
    }
}

/// <summary>
/// Same 3-byte layout as BluethParamsOpenScene, with an image id in place of the scene id.
/// </summary>
public class BluethParamsChangeImage : BluethParams
{
    int imageId;

    public BluethParamsChangeImage(byte[] data)
    {
        // Needs the command byte plus two id bytes; any later bytes are ignored.
        if (data.Length < 3)
        {
            Debug.LogError("BluethParamsChangeImage data err");
            return;
        }
        imageId = BitConverter.ToInt16(data, 1);

        type = Command.ChangeImage;
        isValid = true;
    }

    public BluethParamsChangeImage(int imageId)
    {
        this.imageId = imageId;
        type = Command.ChangeImage;
        isValid = true;
    }

    public int ImageId
    {
        get
        {
            return imageId;
        }
    }
    /// <summary>
    /// Byte 0 is the command; bytes 1 and 2 hold the id as a short in host byte order.
    /// </summary>
    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] idBit = BitConverter.GetBytes((short)imageId);
        byte[] result = new byte[idBit.Length + 1];
        idBit.CopyTo(result, 1);
        result[0] = command;
        return result;
    }
}


/// <summary>
/// Same 3-byte layout again, carrying a distance as a signed 16-bit integer. A distance outside
/// -32768..32767 wraps when sent.
/// </summary>
public class BluethParamsDistance : BluethParams
{
    int distance;

    public BluethParamsDistance(byte[] data)
    {
        if (data.Length < 3)
        {
            Debug.LogError("BluethParamsDistance data err");
            return;
        }
        distance = BitConverter.ToInt16(data, 1);

        type = Command.Distance;
        isValid = true;
    }

    public BluethParamsDistance(int distance)
    {
        this.distance = distance;
        type = Command.Distance;
        isValid = true;
    }

    public int Distance
    {
        get
        {
            return distance;
        }
    }
    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] distanceBit = BitConverter.GetBytes((short)distance);
        byte[] result = new byte[distanceBit.Length + 1];
        distanceBit.CopyTo(result, 1);
        result[0] = command;
        return result;
    }
}

/// <summary>
/// Same 13-byte layout as BluethParamsSyncPoint, tagged SyncRotate and exposing its three floats
/// through Rotate.
/// </summary>
public class BluethParamsSyncRotate : BluethParams
{
    float x;
    float y;
    float z;

    public BluethParamsSyncRotate(byte[] data)
    {
        // Needs 1 command byte plus three 4-byte floats.
        if (data.Length < 13)
        {
            Debug.LogError("BluethParamsSyncRotate data err");
            return;
        }
        x = BitConverter.ToSingle(data, 1);
        y = BitConverter.ToSingle(data, 5);
        z = BitConverter.ToSingle(data, 9);

        type = Command.SyncRotate;
        isValid = true;
    }

    public BluethParamsSyncRotate(Vector3 rotate)
    {
        x = rotate.x;
        y = rotate.y;
        z = rotate.z;

        type = Command.SyncRotate;
        isValid = true;
    }

    public Vector3 Rotate
    {
        get
        {
            return new Vector3(x, y, z);
        }
    }
    public override byte[] GenerateBits()
    {

        byte command = (byte)type;
        byte[] xB = BitConverter.GetBytes(x);
        byte[] yB = BitConverter.GetBytes(y);
        byte[] zB = BitConverter.GetBytes(z);
        byte[] result = new byte[xB.Length + yB.Length + zB.Length + 1];
        xB.CopyTo(result, 1);
        yB.CopyTo(result, 5);
        zB.CopyTo(result, 9);
        result[0] = command;
        return result;
    }
}

/// <summary>
/// A payload-free, one-byte command. The single-byte commands that follow use the same pattern.
/// </summary>
public class BluethParamsNext : BluethParams
{
    public BluethParamsNext(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsNext data err");
            return;
        }
        type = Command.Next;
        isValid = true;
    }

    public BluethParamsNext()
    {
        type = Command.Next;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}

/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsClose : BluethParams
{
    public BluethParamsClose(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsClose data err");
            return;
        }
        type = Command.Close;
        isValid = true;
    }

    public BluethParamsClose()
    {
        type = Command.Close;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}

/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsChangeEye_CL : BluethParams
{
    public BluethParamsChangeEye_CL(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsChangeEye_CL data err");
            return;
        }
        type = Command.ChangeEye_CL;
        isValid = true;
    }

    public BluethParamsChangeEye_CL()
    {
        type = Command.ChangeEye_CL;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}
/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsNotSee_CL : BluethParams
{
    public BluethParamsNotSee_CL(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsNotSee_CL data err");
            return;
        }
        type = Command.NotSee_CL;
        isValid = true;
    }

    public BluethParamsNotSee_CL()
    {
        type = Command.NotSee_CL;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}

/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsLast : BluethParams
{
    public BluethParamsLast(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsLast data err");
            return;
        }
        type = Command.Last;
        isValid = true;
    }

    public BluethParamsLast()
    {
        type = Command.Last;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}
/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsOK : BluethParams
{
    public BluethParamsOK(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsOK data err");
            return;
        }
        type = Command.OK;
        isValid = true;
    }

    public BluethParamsOK()
    {
        type = Command.OK;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}
/// <summary>
/// Cancel is also the base class's default type, so IsValid, not Type, tells a real Cancel apart
/// from an object whose frame failed its length check.
/// </summary>
public class BluethParamsCancel : BluethParams
{
    public BluethParamsCancel(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsCancel data err");
            return;
        }
        type = Command.Cancel;
        isValid = true;
    }

    public BluethParamsCancel()
    {
        type = Command.Cancel;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}
/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsAdd : BluethParams
{
    public BluethParamsAdd(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsAdd data err");
            return;
        }
        type = Command.Add;
        isValid = true;
    }

    public BluethParamsAdd()
    {
        type = Command.Add;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}

/// <summary>
/// A single-byte command frame with no payload.
/// </summary>
public class BluethParamsReduce : BluethParams
{
    public BluethParamsReduce(byte[] data)
    {
        if (data.Length < 1)
        {
            Debug.LogError("BluethParamsReduce data err");
            return;
        }
        type = Command.Reduce;
        isValid = true;
    }

    public BluethParamsReduce()
    {
        type = Command.Reduce;
        isValid = true;
    }

    public override byte[] GenerateBits()
    {
        byte command = (byte)type;
        byte[] commandB = { command };
        return commandB;
    }
}


/// <summary>
/// Turns a raw frame into the matching command object, or into null.
/// </summary>
public class BluethParamsFactory
{
    public BluethParamsFactory() { }
    /// <summary>
    /// Returns null for a null or empty array, a first byte that matches no listed case, a frame
    /// shorter than its command needs, or any exception raised while parsing, which is logged.
    /// Example: the 2-byte frame {OpenScene, 5} reaches the OpenScene case; its constructor sees
    /// fewer than 3 bytes, logs an error and leaves IsValid false, so null comes back.
    /// </summary>
    public static BluethParams Prase(byte[] data)
    {
        if (data == null || data.Length < 1)
        {
            return null;
        }
        try
        {
            // A byte with no named Command value still casts without error and falls to the
            // default case.
            Command pCommand = (Command)data[0];
            switch (pCommand)
            {
                case Command.Add:
                    // Each case builds an object only to test IsValid and, when it passes, builds
                    // and returns a fresh one decoded from the same bytes.
                    return new BluethParamsAdd(data).IsValid ? new BluethParamsAdd(data) : null;
                case Command.Cancel:
                    return new BluethParamsCancel(data).IsValid ? new BluethParamsCancel(data) : null;
                case Command.Last:
                    return new BluethParamsLast(data).IsValid ? new BluethParamsLast(data) : null;
                case Command.Next:
                    return new BluethParamsNext(data).IsValid ? new BluethParamsNext(data) : null;
                case Command.OK:
                    return new BluethParamsOK(data).IsValid ? new BluethParamsOK(data) : null;
                case Command.OpenScene:
                    return new BluethParamsOpenScene(data).IsValid ? new BluethParamsOpenScene(data) : null;
                case Command.ChangeImage:
                    return new BluethParamsChangeImage(data).IsValid ? new BluethParamsChangeImage(data) : null;
                case Command.Distance:
                    return new BluethParamsDistance(data).IsValid ? new BluethParamsDistance(data) : null;
                case Command.Reduce:
                    return new BluethParamsReduce(data).IsValid ? new BluethParamsReduce(data) : null;
                case Command.SyncPoint:
                    return new BluethParamsSyncPoint(data).IsValid ? new BluethParamsSyncPoint(data) : null;
                case Command.SyncRotate:
                    return new BluethParamsSyncRotate(data).IsValid ? new BluethParamsSyncRotate(data) : null;
                case Command.ChangeEye_CL:
                    return new BluethParamsChangeEye_CL(data).IsValid ? new BluethParamsChangeEye_CL(data) : null;
                case Command.NotSee_CL:
                    return new BluethParamsNotSee_CL(data).IsValid ? new BluethParamsNotSee_CL(data) : null;
                case Command.Close:
                    return new BluethParamsClose(data).IsValid ? new BluethParamsClose(data) : null;
                case Command.SetLitiImage:
                    return new BluethParamsLiTiImage(data).IsValid ? new BluethParamsLiTiImage(data) : null;
                case Command.SetOutLine:
                    return new BluethParamsSetOutLine(data).IsValid ? new BluethParamsSetOutLine(data) : null;
                case Command.Heart:
                    return new BluethParamsHeart(data).IsValid ? new BluethParamsHeart(data) : null;
                default:
                    return null;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return null;
        }
    }
}
