// errorVal: 0 = success, else an eBraveBexError code
public delegate void BasicDataServiceCallback(int errorVal);
