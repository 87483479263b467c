/*
 * Storage addressed by relative path strings. It creates nodes and directories, opens content as
 * an IContentStream under a ContentOpenMode, deletes, gets and sets content, and moves or renames.
 * Move takes a full new path, while Rename takes only a name.
 */
namespace bbttu;

interface INodeStorage
{
    vwcng CreateNode(string relativePath, string name);

    IContentStream OpenContent(string relativePath, ContentOpenMode mode, ubgrp accessSpecs);
    
    void CreateDirectory(string relativePath);
    
    void DeleteFile(string relativePath);

    void DeleteDirectory(string relativePath);
    
    fdtbe GetContent(string relativePath);
    
    void SetContent(string relativePath, fdtbe nodeContent);

    void Move(string relativePath, string newRelativePath);

    void Rename(string relativePath, string newName);

    qcvgi GetInfo();
}
