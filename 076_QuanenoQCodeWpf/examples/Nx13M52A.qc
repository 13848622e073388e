[Option]
ICBody = Nx13M52A
Client = Quaneno
