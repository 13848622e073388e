[Option]
ICBody = NX13FS61A
Client = Quaneno
