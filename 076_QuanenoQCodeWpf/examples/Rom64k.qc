[Option]
ICBody = Rom64k
Client = Quaneno
