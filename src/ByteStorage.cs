/*
 * Serializes values into a growable byte buffer through one shared cursor and saves it as a
 * length-prefixed, checksummed, XOR-scrambled block. Store overloads append BitConverter bytes at
 * pos and double the array when it is full. Load methods read from pos, so loads must follow the
 * store order, and arrays carry no count unless the caller writes one. Read undoes Write, checks
 * the CRC and rewinds pos for loading.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// よくセーブ周りで使われる(short,int,long,etc...)
/// からこれ文字列とか公開してなかった
/// いつか必要になると思うので public にしといた
/// </summary>
public class ByteStorage
{
  byte[] buffer;
  /// <summary>
  /// Cursor shared by Store and Load: the number of bytes written so far, or the next byte to read.
  /// </summary>
  int pos=0;
  int size=65536; // Length of the Array

  public ByteStorage(){
    buffer=new byte[size];
  }

  /// <summary>
  /// XORs each byte with a key that starts at 0 and rises by 7 per byte, wrapping at 256: index 1
  /// gets ^7 and index 37 gets ^3 (259 mod 256). Applying it twice restores the data, which is why
  /// Decrypt just calls it.
  /// </summary>
  public void Encrypt(){

    byte salt=0;
    for(int i=0; i < buffer.Length; i++) {
      buffer[i]^=salt;
      salt+=7;
    }
  }

  public void Decrypt(){
    Encrypt();
  }

  public void Write(Stream output){

    byte[] pos_=BitConverter.GetBytes(pos);
    output.Write(pos_,0,pos_.Length);

    // The checksum covers the plain first pos bytes and has to be taken before Encrypt, which
    // scrambles the buffer in place.
    uint crc=CRC32.Compute(buffer,0,pos);
    byte[] crc_=BitConverter.GetBytes(crc);
    output.Write(crc_,0,crc_.Length);

    Encrypt();

    output.Write(buffer,0,pos);
  }

  public void Read(Stream input){

    byte[] pos_=new byte[4];
    int size=input.Read(pos_,0,4);
    if(size!=4){
      throw new Exception("invalid file format: read size:"+size);
    }
    int len=BitConverter.ToInt32(pos_,0);
    buffer=new byte[len];
    byte[] crc_=new byte[4];
    size=input.Read(crc_,0,4);

    if(size!=4){
      throw new Exception("invalid CRC position: read size:"+size);
    }
    uint crc=BitConverter.ToUInt32(crc_,0);
    input.Read(buffer,0,len);
    Decrypt();
    uint crc2=CRC32.Compute(buffer);
    if(crc!=crc2){
      throw new Exception(string.Format("invalid CRC {0} vs {1}",crc,crc2));
    }
    pos=0;
    this.size=len;
  }

  public void Store(bool i){
    byte[] bytes=BitConverter.GetBytes(i);
    if(size<bytes.Length+pos){
      doubler();
    }
    Array.Copy(bytes,0,buffer,pos,bytes.Length);
    pos+=bytes.Length;
  }

  public bool LoadBool(){
    bool p=BitConverter.ToBoolean(buffer,pos);
    pos++;
    return p;
  }

  public void Store(bool[] bs){
    foreach(bool b in bs){
      this.Store(b);
    }
  }
  public bool[] LoadBoolArray(int size){
    var ret=new bool[size];
    for(int i=0;i<size;i++){
        ret[i]=LoadBool();
    }
    return ret;
  }

  public void Store(long i){
    byte[] bytes=BitConverter.GetBytes(i);
    // Grows at most once: with size 65536 and pos 65532, a long needs 65540 bytes, so the array
    // doubles to 131072.
    if(size<bytes.Length+pos){
      doubler();
    }
    Array.Copy(bytes,0,buffer,pos,bytes.Length);
    pos+=bytes.Length;
  }

  public long LoadLong(){
    long p=BitConverter.ToInt64(buffer,pos);
    pos+=8;
    return p;
  }

  public void Store(long[] ls){
      Store(ls,ls.Length);
  }
  public void Store(long[] ls,int size){
    for(int i=0;i<size;i++){
      Store(ls[i]);
    }
  }

  public long[] LoadLongArray(int size){
    long[] ret = new long[size];
    for(int i=0;i<size;i++){
      ret[i]=LoadLong();
    }
    return ret;
  }

  public void Store(int i){
    byte[] bytes=BitConverter.GetBytes(i);
    if(size<bytes.Length+pos){
      doubler();
    }
    Array.Copy(bytes,0,buffer,pos,bytes.Length);
    pos+=bytes.Length;
  }

  public int LoadInt(){
    int p=BitConverter.ToInt32(buffer,pos);
    pos+=4;
    return p;
  }

  public void Store(int[] ints){
      Store(ints,ints.Length);
  }
  public void Store(int[] ints,int size){
    for(int i=0;i<size;i++){
      Store(ints[i]);
    }
  }

  public int[] LoadIntArray(int size){
    int[] ret=new int[size];
    for(int i=0;i<size;i++){
      ret[i]=LoadInt();
    }
    return ret;
  }

  /// <summary>
  /// Each inner array is prefixed by its length, but the outer count is not: {{1,2},{3}} with size
  /// 2 writes 2,1,2,1,3, and LoadIntArrayOfArray(2) reads it back.
  /// </summary>
  public void Store(int[][] intss,int size){
    for(int i=0;i<size;i++){
      this.Store(intss[i].Length);
      Store(intss[i],intss[i].Length);
    }
  }

  public int[][] LoadIntArrayOfArray(int size){
    int[][] iss=new int[size][];
    for(int i=0;i<size;i++){
      int size_=LoadInt();
      iss[i]=LoadIntArray(size_);
    }
    return iss;    
  }

  public void Store(float f){
    byte[] bytes=BitConverter.GetBytes(f);
    if(size<bytes.Length+pos){
      doubler();
    }
    Array.Copy(bytes,0,buffer,pos,bytes.Length);
    pos+=bytes.Length;
  }

  public float LoadFloat(){
    float p=BitConverter.ToSingle(buffer,pos);
    pos+=4;
    return p;
  }

  public void Store(Vector2 vec){
    Store(vec.x);
    Store(vec.y);
  }

  public Vector2 LoadVector2(){
    Vector2 vec = new Vector2();
    vec.x = LoadFloat();
    vec.y = LoadFloat();

    return vec;
  }

  public void Store(byte[] bytes){
    // Unlike the scalar stores this loops, so 200000 bytes at pos 0 grow a 65536 capacity to
    // 131072 and then to 262144.
    while(size<bytes.Length+pos){
      doubler();
    }
    Array.Copy(bytes,0,buffer,pos,bytes.Length);
    pos+=bytes.Length;
  }
  public byte[] ReadWholeBuffer(){
    // Copies size bytes: the whole capacity while storing, or the loaded length after Read, not
    // only the pos bytes written.
    var bytes=new byte[size];
    Array.Copy(buffer,0,bytes,0,size);
    return bytes;
  }
  void doubler(){
    byte[] nbuffer=new byte[buffer.Length*2];
    Array.Copy(buffer,nbuffer,size);
    buffer=nbuffer;
    size = buffer.Length;
  }
}
