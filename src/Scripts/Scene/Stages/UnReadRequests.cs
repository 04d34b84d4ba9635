/*
 * Loads the player's pending app requests through the Prime31 graph API and shows them in a table.
 * When a request is a duplicate, or has no data field, the code deletes it on the server in one
 * batch call. The remaining requests are grouped by data value and then by sender, flattened into
 * the static requestList, and shown as a count and one FBRequest row each. The table grows or
 * shrinks to fit. DestroyFinishRequest removes finished ids and refreshes the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class UnReadRequests : MonoBehaviour {

    public tk2dTextMesh unReadCount;
    public FBRequest requestPrefab;
    public UITable requestTable;
    public UIDraggableCamera draggbleCamera;
    public GameObject mailButton;

    /// <summary>
    /// Data value → sender id → raw request. Static, so every instance shares it; it is cleared on
    /// each load.
    /// </summary>
    public static Dictionary<string, Dictionary<string, object>> itemRequest = new Dictionary<string, Dictionary<string, object>>();
    /// <summary>
    /// Flat list built from itemRequest. Its order follows dictionary enumeration order.
    /// </summary>
    public static List<KeyValuePair<string, object>> requestList = new List<KeyValuePair<string, object>>();

    /// <summary>
    /// Static, so the mail button's "PlayAll" message is sent at most once per run, across scenes.
    /// </summary>
    static bool isShow = false;
    void Start()
    {
        if(FacebookAndroid.isSessionValid())
            Facebook.instance.graphRequest("me/apprequests", Prime31.HTTPVerb.GET, CompletionHandler);
    }

    /// <summary>
    /// Errors are dropped silently. On success the result must be a dictionary whose "data" entry
    /// is a list.
    /// </summary>
    void CompletionHandler(string error, object result)
    {
        if (error != null)
        {
            return;
        }
        Dictionary<string, object> requestsDic = result as Dictionary<string, object>;
        List<object> requestsData = requestsDic["data"] as List<object>;
        IgnoreSameRequest(requestsData);
    }

    /// <summary>
    /// Keeps the first request for each (data value, sender id) pair. Example: two requests with
    /// data "x" from the same sender keep the first one and queue a DELETE for the second.
    /// </summary>
    void IgnoreSameRequest(List<object> requestsData)
    {
        itemRequest.Clear();
        List<FacebookBatchRequest> batchRequest = new List<FacebookBatchRequest>();
        foreach (var item in requestsData)
        {
            Dictionary<string, object> request = item as Dictionary<string, object>;
            Dictionary<string, object> from = new Dictionary<string, object>();
            if (request.ContainsKey("data"))
            {
                if (!itemRequest.ContainsKey(request["data"].ToString()))
                {
                    itemRequest.Add(request["data"].ToString(), new Dictionary<string, object>());
                }
                if (!itemRequest[request["data"].ToString()].ContainsKey((request["from"] as Dictionary<string, object>)["id"].ToString()))
                {
                    itemRequest[request["data"].ToString()].Add((request["from"] as Dictionary<string, object>)["id"].ToString(), request);
                }
                else
                {
                    batchRequest.Add(new FacebookBatchRequest(request["id"].ToString(), "DELETE"));
                }
            }
            else
            {
                // A request without a data field is never shown; it is deleted on the server.
                batchRequest.Add(new FacebookBatchRequest(request["id"].ToString(), "DELETE"));
            }
        }
        if (batchRequest.Count > 0)
        {
            // All deletions are sent in one batch with no completion callback, so failures go
            // unnoticed.
            Facebook.instance.graphRequestBatch(batchRequest, null);
        }
        if (itemRequest.Count > 0)
            ShowRequests();
    }

    void ShowRequests()
    {
        int unReadCountNum = 0;
        requestList.Clear();
        foreach (var itemT in itemRequest.Values)
        {
            foreach (var item in itemT)
            {
                requestList.Add(item);
                unReadCountNum++;
            }
        }
        unReadCount.text = unReadCountNum.ToString();
        unReadCount.Commit();

        // Makes the number of table rows match requestList. Example: 5 requests and 3 rows creates
        // 2 rows; 2 requests and 3 rows destroys the first row once.
        int childCount = requestTable.children.Count;
        if (requestList.Count > childCount)
        {
            for(; requestList.Count > childCount; childCount++)
            {
                FBRequest req = Instantiate(requestPrefab, requestTable.transform.position, Quaternion.identity) as FBRequest;
                req.transform.parent = requestTable.transform;
                req.table = requestTable;
                req.GetComponent<UIDragCamera>().draggableCamera = draggbleCamera;
                // New rows fill themselves from onReposition, which is triggered by setting
                // repositionNow below.
                requestTable.onReposition += req.SetInfo;
            }
        }
        else if (requestList.Count < childCount)
        {
            for (; requestList.Count < childCount; childCount--)
            {
                Destroy(requestTable.children[0].gameObject);
                requestTable.children.RemoveAt(0);
            }
        }
        requestTable.repositionNow = true;
        if (!isShow)
        {
            isShow = true;
            mailButton.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator DestroyFinishRequest(string requestIDs)
    {
        // requestIDs is a comma-separated id list, for example "12,34". Every entry whose request
        // "id" is in it is removed.
        requestList.RemoveAll(r => Array.IndexOf(requestIDs.Split(','), ((Dictionary<string, object>)r.Value)["id"].ToString()) >= 0);
        // Waits a frame before repositioning and another before counting, so rows destroyed in
        // this frame are gone when the count is read from the table's child count.
        yield return null;
        requestTable.repositionNow = true;
        yield return null;
        unReadCount.text = (requestTable.transform.childCount).ToString();
        unReadCount.Commit();
    }

    void DeleteCompletionHandler(string error, object data)
    {

    }
}
